/*
 * Carries no behaviour: its Start and Update hooks are empty.
 */
using UnityEngine;

public class SetLogic : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
