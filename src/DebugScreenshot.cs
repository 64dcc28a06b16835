/*
 * Saves PNG screenshots. The Rewired TakeScreenshot button for player 0 captures the screen at its
 * own size, while TakeScreenshot(false) renders every camera without a target texture into an
 * offscreen _width by _height texture. Capture runs in a coroutine after WaitForEndOfFrame, so the
 * frame is finished before pixels are read. Names use _filename plus a 12-hour hh_mm_ss time, so
 * shots in the same second, or twelve hours apart, get the same name.
 */
using Rewired;
using System.Collections;
using System.IO;
using UnityEngine;


public class DebugScreenshot : MonoBehaviour
{
    public string _filename = "Screenshot";
    public int _width = 1920, _height = 1080;

    public void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("TakeScreenshot"))
        {
            TakeScreenshot(true); // Call the TakeScreenshot function and take the current screen
        }
    }

    public void TakeScreenshot(bool useScreenSize = false)
    {
        StartCoroutine(SaveScreenshot_RenderToTexAsynch(_filename, _width, _height, useScreenSize));
    }

    IEnumerator SaveScreenshot_RenderToTexAsynch(string filePath, int width, int height, bool useScreenDirectly)
    {
        yield return new WaitForEndOfFrame(); //Required to work like this...

        if (!useScreenDirectly)
        {

            RenderTexture rt = new RenderTexture(width, height, 24);
            Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);

            // Each free camera draws into the same texture in turn and is then detached; cameras
            // with their own target texture are skipped.
            foreach (Camera camerae in Camera.allCameras)
            {
                if (camerae.targetTexture == null)
                {
                    camerae.targetTexture = rt;
                    camerae.Render();
                    camerae.targetTexture = null;
                }
            }

            // ReadPixels copies from the active RenderTexture, so rt must be active during the
            // read and released afterwards.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            Camera.main.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);

            yield return 0;

            // Encode texture into PNG
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            FileStream file = File.OpenWrite(filePath + "_" + System.DateTime.Now.ToString("hh_mm_ss") + ".png");

            file.Write(bytes, 0, bytes.Length);
            file.Close();

        }
        else
        {
            // This path replaces the width and height arguments with the current screen size.
            width = Screen.width;
            height = Screen.height;
            Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenShot.Apply();

            // Encode texture into PNG
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            FileStream file = File.OpenWrite(filePath + "_" + System.DateTime.Now.ToString("hh_mm_ss") + ".png");
            file.Write(bytes, 0, bytes.Length);
            file.Close();
        }
    }
}
