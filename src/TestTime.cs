/*
 * Logs frame and fixed-step times, and treats isstart and isStop as one-shot triggers that show
 * and pulse the cube's alpha or hide it.
 */
using UnityEngine;

public class TestTime : MonoBehaviour {
	public GameObject cube;

	public bool isstart;
	public bool isStop;
	// Use this for initialization
	void Start () {
		Debug.LogError (">>>:" + Time.time);

	}
	
	// Update is called once per frame
	void Update () {
		Debug.LogError ("Time1:" + Time.fixedTime);


		if(isstart)
		{
			// Clearing the flag makes the trigger fire only once per toggle.
			isstart = !isstart;

			cube.SetActive(true);

			tweenStart();
		}

		if(isStop)
		{
			isStop = !isStop;
			tweenStop();
		}
	}

	void FixedUpdate()
	{
		Debug.LogError ("Time2:" + Time.fixedTime);
	}

	void tweenStart()
	{
		LeanTween.alpha(cube, 0.3f, 0.6f).setLoopPingPong().setLoopCount(10);			
	}

	void tweenStop()
	{
		cube.SetActive(false);
		LeanTween.alpha(cube, 1f, 0.01f);
	}
}
