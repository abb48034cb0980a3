/*
 * Renders the current main camera into a serialized RenderTexture when the configured key is
 * pressed, and writes that frame as a PNG into the app's persistent data folder. Update refreshes
 * the camera reference every frame before LateUpdate checks the key. A capture therefore uses
 * whichever camera is main at that moment.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraCapture : MonoBehaviour
{
    public KeyCode screenshotKey;
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private RenderTexture _texture;

    private void Start()
    {
        // Keeps the capturer alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        _camera = Camera.main;
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(screenshotKey))
        {
            Capture();
        }
    }

    public void Capture()
    {
        var currentRT = RenderTexture.active;
        Debug.Log(_camera);
        _camera.targetTexture = _texture;
        // ReadPixels copies from whichever RenderTexture is active, so the camera's target is made
        // active for the read and the previous one is restored afterward.
        RenderTexture.active = _camera.targetTexture;

        _camera.Render();
        var texture2d = new Texture2D(_camera.targetTexture.width, _camera.targetTexture.height);
        texture2d.ReadPixels(new Rect(0, 0, _camera.targetTexture.width, _camera.targetTexture.height), 0, 0);
        texture2d.Apply();
        RenderTexture.active = currentRT;
        var pngBytes = texture2d.EncodeToPNG();
        Destroy(texture2d);
        Debug.Log(pngBytes);

        var scene = SceneManager.GetActiveScene();
        // The name depends only on the scene name, so a second capture in the same scene
        // overwrites the first file.
        string newName = $"output_{scene.name}.png";
        string finalPath = Path.Combine(Application.persistentDataPath, newName);
        Debug.Log(finalPath);
        File.WriteAllBytes(finalPath, pngBytes);
        // Clearing the target lets the camera draw to the screen again.
        _camera.targetTexture = null;
    }

}
