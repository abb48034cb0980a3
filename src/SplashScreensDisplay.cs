/*
 * Plays a sequence of splash sprites. ShowSplashScreens appends image files from
 * StreamingAssets/Splash, sorted by file name, after the sprites set in the inspector, then shows
 * the first one. Each ShowNextScreen call advances one sprite. After the last sprite it invokes
 * the stored callback and disables the animator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreensDisplay : MonoBehaviour
{
    [SerializeField] private Image splashScreen;
    [SerializeField] private Animator animator;
    [SerializeField] private List<Sprite> splashScreens;
    /// <summary>
    /// These are matched against FileInfo.Extension with exact string equality, so case matters and
    /// .PNG is not picked up.
    /// </summary>
    private readonly List<string> extensions = new(){ ".png", ".jpg", ".jpeg", ".tiff" };
    
    private int currentSplashScreenIndex;
    private Action completeCallback;
    
    public void ShowSplashScreens(Action completeCallback)
    {
        //get files
        DirectoryInfo directoryInfo = new DirectoryInfo(Application.streamingAssetsPath + "/Splash");
        // Without a Splash folder only the inspector sprites show.
        var files = (directoryInfo.Exists ? directoryInfo.GetFiles() : new FileInfo[0]).OrderBy(f => f.Name);
        foreach (FileInfo file in files)
        {
            if (extensions.Contains(file.Extension))
            {
                // A file that throws while being read or decoded is skipped, and the remaining
                // files are still loaded.
                try
                {
                    var textureData = File.ReadAllBytes(file.FullName);
                    // LoadImage resizes the texture to the decoded image, so the initial 2 by 2
                    // size does not limit the result.
                    Texture2D texture = new Texture2D(2, 2);
                    texture.LoadImage(textureData);
                    texture.filterMode = FilterMode.Trilinear;
                    texture.Apply();

                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
                    // Sprites are appended to the serialized list itself, so a second
                    // ShowSplashScreens call adds the folder images again.
                    splashScreens.Add(sprite);
                }
                catch
                {
                }
            }
        }

        this.completeCallback = completeCallback;

        // Starting at -1 lets the first increment land on index 0. With an empty list, the first
        // call completes immediately.
        currentSplashScreenIndex = -1;
        ShowNextScreen();
    }

    public void ShowNextScreen()
    {
        currentSplashScreenIndex++;
        if (currentSplashScreenIndex >= splashScreens.Count)
        {
            // The callback is stored by ShowSplashScreens, so calling this method before that
            // invokes nothing.
            completeCallback?.Invoke();
            animator.enabled = false;
            return;
        }

        splashScreen.sprite = splashScreens[currentSplashScreenIndex];
    }
}
