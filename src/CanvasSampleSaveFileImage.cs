/*
 * Builds a 100 by 100 solid red PNG once in Awake. On a button click it writes those bytes to the
 * path picked in a save panel that defaults to sample.png.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleSaveFileImage : MonoBehaviour, IPointerDownHandler
{
	public Text output;

	byte[] _textureBytes;

	void Awake() {
		var width = 100;
		var height = 100;
		var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		for (var x = 0; x < width; ++x) {
			for (var y = 0; y < height; ++y) {
				texture.SetPixel(x, y, Color.red);
			}
		}
		// Apply commits the SetPixel changes before encoding; the texture is then destroyed
		// because only the PNG bytes are kept.
		texture.Apply();

		_textureBytes = texture.EncodeToPNG();
		
		Destroy(texture);
	}

	void Start() {
		Button btn = gameObject.GetComponent<Button>();
		btn.onClick.AddListener(OnClick);
	}
	
	public void OnPointerDown(PointerEventData eventData) {
	}
	
	public void OnClick() {
		var path = SFB.StandaloneFileBrowser.SaveFilePanel("Title", "", "sample", "png");
		// A null or empty path writes nothing.
		if (!string.IsNullOrEmpty(path)) {
			File.WriteAllBytes(path, _textureBytes);
		}
	}
}
