using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Renders deathCam into its target texture on demand and saves it as a PNG.
/// </summary>
public class TakeScreenShot : MonoBehaviour
{
    public GameObject deathCam;
    // Start is called before the first frame update
    void Start()
    {
        deathCam.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnTakeScreenShot()
    {
        StartCoroutine(CaptureScreenShot());
    }
    IEnumerator CaptureScreenShot()
    {
        // Waits one frame before rendering, so the capture runs inside the coroutine rather than
        // during the button callback.
        yield return null;

        deathCam.SetActive(true);
        // Assumes deathCam has a Camera with a targetTexture; ReadPixels below reads from whatever
        // RenderTexture is active.
        deathCam.GetComponent<Camera>().Render();
        RenderTexture temp = deathCam.GetComponent<Camera>().targetTexture;
        RenderTexture.active = temp;
        Texture2D screenShotTex = new Texture2D(temp.width, temp.height);
        screenShotTex.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0);
        screenShotTex.Apply();

        //Encode the image into PNG format and obtain a byte array.
        byte[] dataToSave = screenShotTex.EncodeToPNG();

        //set the file path of image
        string path = Application.persistentDataPath+"/Screenshot.png";

        //Write the data into this file
        System.IO.File.WriteAllBytes(path, dataToSave);
        Destroy(screenShotTex);

        // Restores the active render target so later rendering does not read from this texture.
        RenderTexture.active = null;
        deathCam.SetActive(false);
    }
}
