/*
 * Button handler that lets the user pick one txt file and turns its path into an absolute file
 * URI. A coroutine then reads it through WWW and shows its text in the Text field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileText : MonoBehaviour, IPointerDownHandler {
	public Text output;
	
	void Start() {
		Button btn = gameObject.GetComponent<Button>();
		btn.onClick.AddListener(OnClick);
	}
	
	public void OnPointerDown(PointerEventData eventData) {
	}

	private void OnClick() {
		var paths = SFB.StandaloneFileBrowser.OpenFilePanel("Title", "", "txt", false);

		if (paths.Length > 0) {
			StartCoroutine(OutputRoutine(new System.Uri(paths[0]).AbsoluteUri));
		}
	}
	
	private IEnumerator OutputRoutine(string url) {
		var loader = new WWW(url);
		yield return loader;
		output.text = loader.text;
	}
}
