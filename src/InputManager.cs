using UnityEngine;

/// <summary>
/// Holds no state and does nothing per frame; space and click handling happen in Pulse.Update
/// instead.
/// </summary>
public class InputManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

}
