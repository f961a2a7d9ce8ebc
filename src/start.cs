/*
 * Start-screen button: a click shows the fade object if it is hidden, and once the fade reports
 * state 3 (or with no fade, or with it already shown) the next scene loads.
 */
using UnityEngine;

public class start : MonoBehaviour
{
	public GameObject text2;
	GameObject goFade;
	bool newLoad;
	
	// Use this for initialization
	void Start ()
	{
		goFade = GameObject.Find ("fadeprefab");
	}
	
	void OnMouseDown()
	{
		if (goFade && !goFade.activeSelf) {
			goFade.SetActive (true);
		} else {
			newLoad = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Runs every frame while this label has text, copying the start string for the selected
		// language into both labels.
		if (text2 && !string.IsNullOrEmpty (GetComponent<TMPro.TextMeshPro> ().text)) {
			var nextText = text2.GetComponent<TMPro.TextMeshPro> ();
			string displayText = Global.str_start [Global.Select_Language];
			GetComponent<TMPro.TextMeshPro> ().text = displayText;
			nextText.text = displayText;
		}
		
		if (goFade && goFade.GetComponent<fade> ().state == 3)
			newLoad = true;

		if (newLoad) {
			if (Application.loadedLevel == 0)
				Application.LoadLevel (1);
			if (Application.loadedLevel == 1)
				Application.LoadLevel (2);
			// Clearing the flag stops the load from being requested again on later frames.
			newLoad = false;
		}
	}
}
