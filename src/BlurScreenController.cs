/*
 * Fades in a blurred backdrop once the loading scene is gone. With isFreezeEffect, one frame from
 * screenshotCamera is captured into a sprite and faded in. The screenshot camera is then turned
 * off and the scene camera on. A coroutine raises the blur material's _Radius from 0 to blurRadius
 * over about durationInFrames frames.
 */
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class BlurScreenController : MonoBehaviour
{
    [SerializeField] private bool isFreezeEffect = true;
    [SerializeField] private Camera screenshotCamera;
    [SerializeField] private Camera sceneCamera;
    [SerializeField] private Image screenshotImage;
    [SerializeField] private Image blurredImage;
    [SerializeField] private float blurRadius = 5f;

    private int durationInFrames = 50;
    
    private async void Awake()
    {
        // Capture and the camera switch wait, checking each frame, until the scene loader no
        // longer reports the loading scene as loaded.
        await WaitUnloadLoadingScreen();
        
        if (isFreezeEffect)
        {
            RenderTexture texture = new RenderTexture(screenshotCamera.pixelWidth, screenshotCamera.pixelHeight, 24);
            screenshotCamera.targetTexture = texture;
            CreateScreenshot();
        }
        
        screenshotCamera.enabled = false;
        sceneCamera.enabled = true;
        
        StartCoroutine(BlurAnimation(isFreezeEffect));
    }

    private async Task WaitUnloadLoadingScreen()
    {
        var runningScene = string.Format("{0}", SceneName.LoadingScene);
        while (SceneLoader.isLoadedScene(runningScene))
            await Task.Yield();
    }
    
    private IEnumerator BlurAnimation(bool withScreenshotAlphaAnim)
    {
        float t = 0f;

        while (t <= 1f)
        {
            yield return new WaitForEndOfFrame();
            if (withScreenshotAlphaAnim)
                screenshotImage.color = screenshotImage.color.SetAlpha(t);
            blurredImage.material.SetFloat("_Radius", t * blurRadius);

            // t rises by 0.02 per frame over 50 frames; at t 0.5 with blurRadius 5 the radius is
            // 2.5.
            t += 1f / durationInFrames;
        }
    }
    
    private void CreateScreenshot() 
    {
        RenderTexture renderTextureBuffer = screenshotCamera.targetTexture;

        var width = renderTextureBuffer.width;
        var height = renderTextureBuffer.height;

        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        
        // ReadPixels copies from the active render texture, so the camera's target must be made
        // active and rendered first.
        RenderTexture.active = renderTextureBuffer;
        screenshotCamera.Render();  
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenShot.Apply();
        
        screenshotImage.sprite = Sprite.Create(screenShot, new Rect(0.0f, 0.0f, width, height), new Vector2(0.5f, 0.5f));
    }
}
