using UnityEngine;

public class FrameActionCameraBounds : FrameAction
{
    public Vector3 cameraMax;

    public override bool DoAction()
    {
        FollowTarget ft = Camera.main.GetComponent<FollowTarget>();

        // Update only cameraMax. cauz that's the only thing that changes
        ft.cameraMax.position = cameraMax;
        
        // Boundaries are recomputed so the moved cameraMax takes effect.
        ft.ComputeBoundaries();

        return true;
    }

}
