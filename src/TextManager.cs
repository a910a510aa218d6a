using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Holds one shared table of translated strings, read from a gettext-style text file under
/// Resources/Languages.
/// </summary>
public class TextManager : MonoBehaviour
{
	private static Hashtable textTable;

	public static bool setLng;
	public static bool isArabic;
	static bool wasSettingsActive;
	
	public static void Init ()
	{
		string cachedUsedLng = PlayerPrefs.GetString ("UsedLanguage");
		if (!string.IsNullOrEmpty (cachedUsedLng)) {
			// A saved language that no longer loads falls back to local_en but does not load it,
			// so GetText then returns keys unchanged.
			if (!LoadLanguage (cachedUsedLng)) {
				setLng = false;
				cachedUsedLng = "local_en";
				PlayerPrefs.SetString ("UsedLanguage", cachedUsedLng);
			} else {
				Debug.Log ("HUHEHEHEHEH " + cachedUsedLng);
				setLng = true;
			}
		} else {
			cachedUsedLng = "local_en";
			PlayerPrefs.SetString ("UsedLanguage", cachedUsedLng);
		}
	}
	
	public void SetLanguage (string lang)
	{
		// Remembers whether settings was open, because LoadLanguage reopens the menus, which makes
		// every tx_LOC run OnEnable again with the new texts.
		wasSettingsActive = UIControl.Instance.settingsMenu.activeSelf;
		UIControl.Instance.settingsMenu.SetActive (false);
		UIControl.Instance.mainMenu.SetActive (false);
		if (!LoadLanguage (lang)) {
			// Falls back to local_en, which also reopens the menus closed above.
			setLng = LoadLanguage ("local_en");
			string cachedUsedLng = "local_en";
			PlayerPrefs.SetString ("UsedLanguage", cachedUsedLng);
		} else {
			setLng = true;
		}
	}
	
	/// <summary>
	/// Returns false when the file is missing; the previous table and isArabic stay as they were in
	/// that case.
	/// </summary>
	public static bool LoadLanguage (string filename)
	{
		if (filename == null) {
			Debug.Log ("chck1");
			textTable = null;
			return false;
		}
		// Attach the filename to the resources directory. (Resources/ + Languages/x.y.z)
		string path = "Languages/" + filename;

		TextAsset file = Resources.Load (path, typeof(TextAsset)) as TextAsset;
		if (file == null) {
			Debug.Log ("chck2");
			return false;
		}
		if (textTable == null) {
			Debug.Log ("chck3");
			textTable = new Hashtable ();
		}
		
		if (filename == "local_ar") {
			isArabic = true;
		} else {
			isArabic = false;
		}
		
		textTable.Clear ();
		System.IO.StringReader reader = new System.IO.StringReader (file.text);
		string key = null;
		string first_key = null;
		string value = null;

		String currentLine;
		while ((currentLine = reader.ReadLine()) != null) {
			// Strips the quotes: for msgid "PLAY" the text from index 7 to length−1 is PLAY;
			// msgstr starts at 8 the same way.
			if (currentLine.StartsWith ("msgid \"")) {
				key = currentLine.Substring (7, currentLine.Length - 8);
				first_key = key;
			} else if (currentLine.StartsWith ("msgstr \"")) {
				value = currentLine.Substring (8, currentLine.Length - 9);
			} else if (key != null && value != null) {
				// Combine the pair...
				textTable.Add (key, value);
				// Reset all variables...
				value = null;
				key = null;
			} else if (value == null) {
				value = currentLine;
				textTable.Remove (first_key);
				textTable.Add (first_key, value);
			} else {
				value = value + "\n" + currentLine;
				textTable.Remove (first_key);
				textTable.Add (first_key, value);
			}
		}
		// A pair whose msgstr is the file's last line is stored too.
		if (key != null && value != null) {
			textTable [key] = value;
		}
		// These run only after a successful load; they depend on UIControl.Instance, so it must
		// exist before any language is loaded. setLng is set first, so the reopened tx_LOC labels
		// take the new texts.
		setLng = true;
		UIControl.Instance.settingsMenu.SetActive (wasSettingsActive);
		UIControl.Instance.mainMenu.SetActive (true);
		UIControl.Instance.spinTextToTranslate.text = GetText ("SPIN");
		reader.Close ();
		
		PlayerPrefs.SetString ("UsedLanguage", filename);
		PlayerPrefs.Save ();
		
		return true;
	}
	
	// Get Text Function for inline usage (Mainly useful for dynamic texts)
	public static string GetText (string key)
	{
		if (key != null) { // Check if we were passed an argument and initialised the hashtable..
			if (textTable != null) { // Make sure we were initialised.
				if (textTable.ContainsKey (key)) {// Check if the key searched for was added..
					string text = (string)textTable [key];
					if (text.Length > 0) // Check if the key contains a value..
						
						key = text; // If it does then we return the "Value" from the passed "Key", otherwise the same key is returned (You can handle empty values by creating an "EmptyText" method to return " " for example).
				}
			}
		}
		// Missing keys and empty values come back as the key itself, so callers always get some
		// text.
		return key;
	}
}
