/*
 * Runs in edit mode as well as play mode. Generate shows each thumbnail object in turn, renders
 * the main camera into its target texture, reads the pixels back, writes them as a PNG named after
 * the object under Sprites/Covers, and then hides the object again.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CreateAssets : MonoBehaviour
{
    public GameObject[] thumbnails;
    public void Generate(){
        foreach (GameObject go in thumbnails){
            go.SetActive(true);
            GenerateThumbnail(go.name);
            go.SetActive(false);
        }
    }

    void GenerateThumbnail(string name){
        Debug.Log("Writing thumbnail.");
        // The main camera must have a targetTexture; rt supplies both the render target and the
        // image size.
        RenderTexture rt = Camera.main.targetTexture;
        // The previously active render texture is kept here and put back at the end, so later
        // rendering is unaffected.
        RenderTexture tmp = RenderTexture.active;
        RenderTexture.active = rt;
        GL.Clear(true, true, Color.clear);
        Camera.main.Render();
        Texture2D tex = new Texture2D(rt.width, rt.height);
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex.Apply();
        RenderTexture.active = tmp;
        byte[] data = tex.EncodeToPNG();
        DestroyImmediate(tex);
        File.WriteAllBytes(Application.dataPath + "/Sprites/Covers/" + name + ".png", data);               
    }
}
