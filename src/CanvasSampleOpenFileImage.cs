/*
 * Button handler that opens a single-selection file panel filtered to .png and converts the chosen
 * path to a file URI. A coroutine then loads that URI with WWW and puts the resulting texture into
 * the RawImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileImage : MonoBehaviour, IPointerDownHandler {
	public RawImage output;
	
	void Start() {
		Button btn = gameObject.GetComponent<Button>();
		btn.onClick.AddListener(OnClick);
	}
	
	public void OnPointerDown(PointerEventData eventData) {
	}
	
	private void OnClick() {
		var paths = SFB.StandaloneFileBrowser.OpenFilePanel("Title", "", ".png", false);
		// An empty result starts no load.
		if (paths.Length > 0) {
			StartCoroutine(OutputRoutine(new System.Uri(paths[0]).AbsoluteUri));
		}
	}
	
	private IEnumerator OutputRoutine(string url) {
		var loader = new WWW(url);
		yield return loader;
		output.texture = loader.texture;
	}
}
