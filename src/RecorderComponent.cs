/*
 * Tracks one scene object for the recorder. On Start it reports a create action with the object's
 * transform and sprite state. On every LateUpdate it compares each tracked property with the value
 * it last saw and reports an action only for the ones that changed. On destruction it reports a
 * destroy action. Each instance gets an ID that ties all its actions together, and its create
 * action carries the ID of its parent.
 */
using UnityEngine;


public class RecorderComponent : MonoBehaviour
{
    /// <summary>
    /// Shared counter that hands out IDs starting at 1, so the default parentID of 0 never matches
    /// a recorded object.
    /// </summary>
    public static int instances = 1;
    // Unique identifier to identify an instance of a GameObject with RecorderComponent when replaying.
    public int ID;
    public int parentID;
    /// <summary>
    /// Set by a child so that this component keeps tracking the transform even when its object has
    /// no SpriteRenderer.
    /// </summary>
    public bool recordNoSprite;
    // Track changes in each frame
    private Vector3 prevPosition;
    private Vector3 prevScale;
    private Quaternion prevRotation;
    private int prevSortingLayer;
    private int prevOrderInLayer;
    private bool prevFlipX;
    private bool prevFlipY;
    private SpriteRenderer sr;
    private Sprite prevSprite;
    private bool prevVisible;
    private Color prevColor;

    void Awake()
    {
        ID = RecorderComponent.instances++;
        Transform parent = transform.parent;
        if(parent != null)
        {
            RecorderComponent rc = parent.GetComponent<RecorderComponent>();
            if(rc == null)
            {
                // For an active parent, AddComponent runs the parent's Awake at once, which
                // repeats this step for its own parent, so the whole ancestor chain has IDs before
                // this child reads rc.ID.
                parent.gameObject.AddComponent<RecorderComponent>();
                rc = parent.GetComponent<RecorderComponent>();
            }
            rc.recordNoSprite = true;
            this.parentID = rc.ID;
        }
    }
    // Use this for initialization
    void Start()
    {
        // Brick fragments are recorded only as a spawn at their start position with the scene
        // tileset; the component then removes itself, so they get no move or sprite tracking.
        if(this.CompareTag("BrickPart"))
        {

            FrameActionSpawnBrickPart fa = ScriptableObject.CreateInstance<FrameActionSpawnBrickPart>();
            fa.pos = this.transform.position;
            fa.tileset = SA1.UIGameSceneController.instance.tileset;
            fa.name = "CreateAction";
            Recorder.AddAction(fa);
            Destroy(this);
            return;
        }
        FrameActionCreate fc = ScriptableObject.CreateInstance<FrameActionCreate>();
        fc.position = transform.localPosition;
        fc.scale = transform.localScale;
        fc.rotation = transform.rotation;
        // Seeding the previous values from the current state keeps the first LateUpdate from
        // reporting changes that the create action already holds.
        prevPosition = transform.localPosition;
        prevScale = transform.localScale;
        prevRotation = transform.localRotation;
        sr = GetComponent<SpriteRenderer>();
        if(sr)
        {
            fc.sprite = sr.sprite;
            prevSprite = sr.sprite;
            fc.visible = sr.enabled;
            fc.sortingLayerID = sr.sortingLayerID;
            fc.orderInLayer = sr.sortingOrder;
            fc.flipX = sr.flipX;
            fc.flipY = sr.flipY;
            if(sr.drawMode == SpriteDrawMode.Tiled)
            {
                fc.drawMode = SpriteDrawMode.Tiled;
                fc.size = sr.size;
            }
            fc.color = sr.color;
            prevColor = sr.color;
            prevFlipX = sr.flipX;
            prevFlipY = sr.flipY;
            prevVisible = sr.enabled;
            prevOrderInLayer = sr.sortingOrder;
            prevSortingLayer = sr.sortingLayerID;
        }


        fc.name = "CreateAction";
        fc.id = ID;
        fc.parentID = this.parentID;
        Recorder.AddAction(fc);
    }

    /// <summary>
    /// Runs whenever the component is destroyed, whether along with its object or on its own, and
    /// reports a destroy action under this ID.
    /// </summary>
    void OnDestroy()
    {
        FrameActionDestroy fd = ScriptableObject.CreateInstance<FrameActionDestroy>();
        fd.id = ID;
        fd.name = "Destroy";
        Recorder.AddAction(fd);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Equals compares components exactly, so even a tiny drift records a move; for example,
        // going from x 1.0 to 1.001 produces one action holding the new local position.
        if(!prevPosition.Equals(transform.localPosition))
        {
            prevPosition = transform.localPosition;
            FrameActionMove f = ScriptableObject.CreateInstance<FrameActionMove>();
            f.position = transform.localPosition;
            f.id = ID;
            f.name = "MoveAction";
            Recorder.AddAction(f);
        }

        if(!prevScale.Equals(transform.localScale))
        {
            prevScale = transform.localScale;
            FrameActionScale f = ScriptableObject.CreateInstance<FrameActionScale>();
            f.scale = transform.localScale;
            f.id = ID;
            f.name = "ScaleAction";
            Recorder.AddAction(f);
        }

        if(!prevRotation.Equals(transform.localRotation))
        {
            prevRotation = transform.localRotation;
            FrameActionRotate f = ScriptableObject.CreateInstance<FrameActionRotate>();
            f.rot = transform.rotation;
            f.id = ID;
            f.name = "RotationAction";
            Recorder.AddAction(f);
        }
        // The transform checks run before this point, so a sprite-less parent marked
        // recordNoSprite still reports moves, scales and rotations, while any other sprite-less
        // object loses its component here on its first LateUpdate.
        if(sr == null)
        {
            if(!this.recordNoSprite)
            {

                DestroyImmediate(this);
            }
            return;
        }
        if(sr.flipX != prevFlipX || sr.flipY != prevFlipY)
        {
            prevFlipX = sr.flipX;
            prevFlipY = sr.flipY;
            FrameActionFlip f = ScriptableObject.CreateInstance<FrameActionFlip>();
            f.flipX = sr.flipX;
            f.flipY = sr.flipY;
            f.id = ID;
            f.name = "FlipAction";
            Recorder.AddAction(f);
        }

        if(sr.sprite != prevSprite)
        {
            prevSprite = sr.sprite;
            FrameActionSpriteChange f = ScriptableObject.CreateInstance<FrameActionSpriteChange>();
            f.sprite = sr.sprite;
            f.id = ID;
            f.name = "SpriteChange";
            Recorder.AddAction(f);
        }

        if(sr.enabled != prevVisible)
        {
            prevVisible = sr.enabled;
            FrameActionSpriteVisibility f = ScriptableObject.CreateInstance<FrameActionSpriteVisibility>();
            f.id = ID;
            f.visible = sr.enabled;
            f.name = "SpriteVisibility";
            Recorder.AddAction(f);
        }

        // Layer and order are sent together as one action when either of them changes, matching
        // the two values FrameActionSpriteSorting sets.
        if(prevSortingLayer != sr.sortingLayerID || prevOrderInLayer != sr.sortingOrder)
        {
            prevSortingLayer = sr.sortingLayerID;
            prevOrderInLayer = sr.sortingOrder;
            FrameActionSpriteSorting f = ScriptableObject.CreateInstance<FrameActionSpriteSorting>();
            f.id = ID;
            f.sortingLayerID = sr.sortingLayerID;
            f.orderInLayer = sr.sortingOrder;
            f.name = "SpriteSorting";
            Recorder.AddAction(f);
        }

        if(prevColor != sr.color)
        {
            prevColor = sr.color;
            FrameActionSpriteTint f = ScriptableObject.CreateInstance<FrameActionSpriteTint>();
            f.id = ID;
            f.color = sr.color;
            f.name = "SpriteTint";
            Recorder.AddAction(f);
        }
    }
}
