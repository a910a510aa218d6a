using UnityEngine;

/// <summary>
/// Draws a line from this object to the hand; point 0 is set once in Start, so the origin is not
/// expected to move.
/// </summary>
public class TutorialAim : MonoBehaviour {
	LineRenderer thisLRend;
	public Transform handTransform;
	// Use this for initialization
	void Start () {
		thisLRend = GetComponent <LineRenderer> ();
		thisLRend.SetPosition (0, this.transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		thisLRend.SetPosition (1, handTransform.position);
	}
}
