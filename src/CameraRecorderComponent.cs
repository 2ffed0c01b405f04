/*
 * Records camera state into the replay. Awake captures the follow target's camera bounds, the
 * background sprite's look and placement, and the per-resolution camera sizes into one setup
 * action. Each later Update adds a bounds action whenever the camera's max bound has moved.
 * Camera.main must carry FollowTarget and CameraSize components and have a SpriteRenderer on
 * itself or a child.
 */
using UnityEngine;
using SA1;

public class CameraRecorderComponent : MonoBehaviour
{
    FollowTarget ft;
    Vector3 prevCameraMax;

    void Awake()
    {
        ft = Camera.main.GetComponent<FollowTarget>();
        // Seeding this with the current value keeps the first Update from recording a bounds
        // action that the setup action already holds.
        prevCameraMax = ft.cameraMax.position;

        FrameActionCameraSetup frameActionSetup = ScriptableObject.CreateInstance<FrameActionCameraSetup>();
        frameActionSetup.targetID = Recorder.instance.cameraFollowTargetID;
        frameActionSetup.cameraMin = ft.cameraMin.position;
        frameActionSetup.cameraMax = ft.cameraMax.position;

        // GetComponentInChildren also searches the camera itself and returns the first renderer it
        // finds.
        SpriteRenderer backgroundSpriteRenderer = Camera.main.GetComponentInChildren<SpriteRenderer>();
        frameActionSetup.backgroundSprite = backgroundSpriteRenderer.sprite;
        frameActionSetup.backgroundScale = backgroundSpriteRenderer.transform.localScale;
        frameActionSetup.backgroundPosition = backgroundSpriteRenderer.transform.localPosition;
        frameActionSetup.backgroundColor = backgroundSpriteRenderer.color;

        frameActionSetup.name = "CameraSetup";

        CameraSize camSize = Camera.main.GetComponent<CameraSize>();
        frameActionSetup.h1536p = camSize.h1536p;
        frameActionSetup.h1080p = camSize.h1080p;
        frameActionSetup.h750p = camSize.h750p;
        frameActionSetup.h720p = camSize.h720p;
        frameActionSetup.h640p = camSize.h640p;

        
        Recorder.AddAction(frameActionSetup);
    }

    void Update()
    {
        // Only cameraMax is watched, so a moved cameraMin produces no action.
        if (!prevCameraMax.Equals(ft.cameraMax.position))
        {
            prevCameraMax = ft.cameraMax.position;
            FrameActionCameraBounds frameAction = ScriptableObject.CreateInstance<FrameActionCameraBounds>();
            frameAction.cameraMax = ft.cameraMax.position;
            frameAction.name = "CameraBounds";
            Recorder.AddAction(frameAction);
        }
    }
}
