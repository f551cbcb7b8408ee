using UnityEngine;

using InControl;

public class MasterInputManager : MonoBehaviour {

	public int numGamepadsAttached;

	// Use this for initialization
	void Start () {


	}
	
	// Update is called once per frame
	void Update () {
		
		

		// This is refreshed every frame so the label follows devices being attached or removed.
		numGamepadsAttached = InputManager.Devices.Count;

	}



	void OnGUI()
	{

		// The label is kept 20 pixels above the bottom edge.
		GUI.Label(new Rect(10, Screen.height - 20, 300, 20), numGamepadsAttached + " controller(s) detected");

	}
}
