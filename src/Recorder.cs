/*
 * Renders its camera into a screen-sized texture and, after each render, saves that frame as a
 * numbered PNG in the data folder's capture directory. It writes 1.png through FramesCount.png,
 * then stops writing.
 */
using System.IO;
using UnityEngine;

public class Recorder : MonoBehaviour
{
    public int FramesCount = 30;

    private int index = 1;

    void Start()
    {
        GetComponent<Camera>().targetTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        GetComponent<Camera>().targetTexture.Create();
    }

    void OnPostRender()
    {
        if(index > FramesCount)
            return;

        RenderTexture.active = GetComponent<Camera>().targetTexture;
        
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        // ReadPixels copies from RenderTexture.active, which is set to the camera's target just
        // above.
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();
        // A screen-sized texture each frame would pile up otherwise.
        Destroy(screenShot);
        string file = Application.dataPath + "/capture/" + index++ + ".png";

        Directory.CreateDirectory(Application.dataPath + "/capture");
        File.WriteAllBytes(file, bytes);
    }
}
