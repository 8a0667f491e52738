/*
 * Destroys every object that enters this trigger while isAllow is set and the game is in
 * GAME_7OVER. Setting isAllow opens a six-second window, counted in whole fixed-time seconds,
 * after which FixedUpdate clears isAllow and its counters.
 */
using UnityEngine;

public class DestoryAllCard : MonoBehaviour {
	// Use this for initialization
	public bool isAllow;
	private float timeSize=6;
	private float startTime;
	private float nowTime;
	private bool isCount;
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(isAllow && !isCount){
			startTime = timeSize + Mathf.CeilToInt(Time.fixedTime);
			isCount = true;
		}
		if(isCount)
		{
			nowTime =startTime - Mathf.CeilToInt(Time.fixedTime);
			if(nowTime <= 0){
				isAllow = false;
				isCount = false;
				nowTime = 0;
				startTime = 0;
			}
		}
	}
	void OnTriggerEnter(Collider other){
		if(isAllow && GameLogic._gameState == GameLogic.EU_GAME_STATE.GAME_7OVER)
		{
			Destroy(other.gameObject);
		}
	}
}
