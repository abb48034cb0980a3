/*
 * Button handler that lets the user pick several files of any type and converts each path to a
 * file URI. A coroutine then loads them one after another and shows all their texts joined end to
 * end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileTextMultiple : MonoBehaviour, IPointerDownHandler
{
	public Text output;
	
	void Start() {
		Button btn = gameObject.GetComponent<Button>();
		btn.onClick.AddListener(OnClick);
	}
	
	public void OnPointerDown(PointerEventData eventData) {
	}

	private void OnClick() {
		var paths = SFB.StandaloneFileBrowser.OpenFilePanel("Open File", "", "", true);

		if (paths.Length > 0) {
			var uri = new List<string>(paths.Length);
			
			for (var i = 0; i < paths.Length; ++i) {
				uri.Add(new System.Uri(paths[i]).AbsoluteUri);
			}
			
			StartCoroutine(OutputRoutine(uri.ToArray()));
		}
	}
	
	private IEnumerator OutputRoutine(string[] urlArr) {
		string outputText = "";
		
		// Each yield waits for one download to finish before the next starts, so texts are
		// appended in the order of the returned paths, with no separator.
		for (var i = 0; i < urlArr.Length; ++i) {
			var loader = new WWW(urlArr[i]);
			yield return loader;
			outputText += loader.text;
		}

		output.text = outputText;
	}
}
