/*
 * Shows the terms until Agree is pressed, which sets the static accepted flag for good.
 */
using UnityEngine;

public class TermsDialog : MonoBehaviour {

	// 規約に同意するまではfalse
	public static bool accepted = false;
	public string terms;

	void OnGUI () {
		if(accepted) {
			return;
		}
		GUILayout.Label(terms);
		if(GUILayout.Button("Agree")) {
			accepted = true;
		}
	}
}
