/*
 * Each time this object is enabled after a language has loaded, sets its Text to the translation
 * of STRING, passing Arabic through ArabicFixer first. Exceptions are only logged.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class tx_LOC : MonoBehaviour
{
	public string STRING; // refers to translate KEY
	
	void OnEnable ()
	{
		if (TextManager.setLng) {
			try {
				if (TextManager.isArabic) {
					GetComponent<Text> ().text = ArabicSupport.ArabicFixer.Fix (TextManager.GetText (STRING));
				} else {
					GetComponent<Text> ().text = TextManager.GetText (STRING);
				}
			} catch (Exception e) {
				Debug.Log (e);
			}
		}
	}
}
