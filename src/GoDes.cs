/*
 * Fades the material's alpha from 1 to 0 over about a second of frames, then stops writing once
 * alpha is no longer above zero.
 */
using UnityEngine;

public class GoDes : MonoBehaviour {

	// Use this for initialization
	private float tempTime;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(tempTime < 1){
			tempTime+=Time.deltaTime;
		}
		if(gameObject.renderer.material.color.a>0){
			Color c = gameObject.renderer.material.color;
			c.a = 1-tempTime;
			gameObject.renderer.material.color = c;
		}
	}

}
