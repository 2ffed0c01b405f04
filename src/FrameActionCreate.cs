using UnityEngine;

[System.Serializable]
public class FrameActionCreate: FrameAction
{
    public Sprite sprite;
    public Vector3 position;
    public Vector3 scale;
    public Quaternion rotation;

    public int id;
    public int parentID;
    public int sortingLayerID;
    public int orderInLayer;
    public bool flipX;
    public bool flipY;

    public bool visible;
    public Vector2 size;
    public SpriteDrawMode drawMode;
    public Color color;

    public override bool DoAction()
    {
        GameObject parent = null;
        // A parentID of 0 means the sprite has no parent.
        if (parentID != 0)
        {
            parent = GameObject.Find(parentID.ToString());
            if (parent == null)
            {
                // This means that the parent couldn't be found, and can't be created beforehand (which would
                // have given it some time to load). Teleportation fix is currently to just make it fail and
                // try again in the next frame.
                return false;
            }
        }

        GameObject go = new GameObject();
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }


        SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = this.sprite;
        spriteRenderer.sortingLayerID = this.sortingLayerID;
        spriteRenderer.sortingOrder = this.orderInLayer;
        spriteRenderer.flipX = this.flipX;
        spriteRenderer.flipY = this.flipY;

        // The recorder stores a size only for Tiled sprites; other draw modes keep the renderer's default.
        if (drawMode == SpriteDrawMode.Tiled)
        {
            spriteRenderer.drawMode = this.drawMode;
            spriteRenderer.size = this.size;
        }

        spriteRenderer.color = color;

        // Position is world space for a root object and local space under a parent.
        if (parent == null)
        {
            go.transform.position = this.position;
        } else
        {
            go.transform.localPosition = this.position;
        }


        go.transform.localScale = this.scale;
        go.transform.rotation = this.rotation;
        // Naming the object by id is how later actions find it with GameObject.Find.
        go.name = this.id.ToString();

        spriteRenderer.enabled = visible;
        return true;
    }
}
