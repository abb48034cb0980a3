/*
 * On a button click, asks for a save location that defaults to sample.txt and writes a fixed
 * sample string there.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleSaveFileText : MonoBehaviour, IPointerDownHandler
{
	public Text output;
	
	private string _data = @"Example text created by StandaloneFileBrowser";
	
	void Start() {
		Button btn = gameObject.GetComponent<Button>();
		btn.onClick.AddListener(OnClick);
	}
	
	public void OnPointerDown(PointerEventData eventData) {
	}
	
	public void OnClick() {
		var path = SFB.StandaloneFileBrowser.SaveFilePanel("Title", "", "sample", "txt");
		// A null or empty path from the panel writes nothing.
		if (!string.IsNullOrEmpty(path)) {
			File.WriteAllText(path, _data);
		}
	}
}
