/*
 * Spins two dice for a set time and then turns them to the faces given by pmax and pmin.
 * BeingRotation resets both dice, plays a dice sound, moves the camera and sets isStart. The next
 * Update turns isStart into isRun with a deadline runTime seconds ahead. Until that deadline each
 * frame spins the base and tumbles both dice. On the first frame at or past it the dice tween to
 * their faces, the game state becomes GAME_4POINT_OK, and MaJhongControllers on the same object
 * deals cards.
 */
using UnityEngine;

public class SeZiCtr : MonoBehaviour {

	public static SeZiCtr _instance;
	public float Speed;
	public GameObject mainCamera;
	public GameObject SZBase;
	public bool isStart;
	public int pmax;
	public int pmin;
	private float time;
	private float time2;
	private float time3;
	private Transform tsz1;
	private Transform tsz2;
	private bool isRotate;
	private bool isRun;
	public float runTime = 1f;

	void Start () {
		_instance = this;
		mainCamera = AudioPlayCtr.instance.GetCamera(true);
	}

	/// <summary>
	/// Call this before BeingRotation, which uses the SeZi1 and SeZi2 children found here.
	/// </summary>
	public void SetSeZiRef(GameObject seZiGo)
	{
		SZBase = seZiGo;
		seZiGo.SetActive(true);
		tsz1 = seZiGo.transform.FindChild("SeZi1");
		tsz2 = seZiGo.transform.FindChild("SeZi2");
	}

	public void BeingRotation()
	{
		isStart = true;
		isRotate = false;
		AudioPlayCtr.instance.PlayAudioById(AudioPlayCtr.EU_GAME_AUDIO.Game_Dice02, (int)AudioPlayCtr.EU_AUDIO_VIEW.View_Card);
		ResetSeZiRotation();
		LeanTween.moveLocal(mainCamera, new Vector3(0f, 4.72f, -3f), 0.4f);
	}

	public void ResetSeZiRotation()
	{
		tsz1.eulerAngles = Vector3.zero;
		tsz2.eulerAngles = Vector3.zero;
	}

	void Update () {
		if (isStart)
		{
			isStart = false;
			isRun = true;
			// With runTime 1 and Time.time 10, the deadline is 11, and frames before 11 spin the
			// dice.
			time = Time.time + runTime;
		}
		if (time <= Time.time && isRun)
		{
			// Clearing isRun here makes the settle step run only once per roll.
			isRotate = isRun = false;
			LeanTween.rotateLocal(tsz1.gameObject, RotateSeZi(pmax), 0.1f);
			LeanTween.rotateLocal(tsz2.gameObject, RotateSeZi(pmin), 0.1f);
			GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_4POINT_OK;
			transform.GetComponent<MaJhongControllers>().CreateFour13Card();
			isStart = false;
		}
		else if (time > Time.time && isRun && Speed > 0f)
		{
			// These turns are a fixed amount per frame, and they run only while Speed is above
			// zero.
			SZBase.transform.Rotate(new Vector3(0f, Speed, 0f));
			tsz1.Rotate(new Vector3(20f, 33f, 66f));
			tsz2.Rotate(new Vector3(66f, 20f, 55f));
		}
	}

	// Rotation that brings the given face of a die to the top
	public Vector3 RotateSeZi(int point)
	{
		// Any point outside 1 to 6 falls through to zero, the same rotation as face 1.
		Vector3 rotation = Vector3.zero;
		switch (point)
		{
			case 1:
				rotation = new Vector3(0f, 0f, 0f);
				break;
			case 2:
				rotation = new Vector3(90f, 0f, 0f);
				break;
			case 3:
				rotation = new Vector3(0f, 0f, 270f);
				break;
			case 4:
				rotation = new Vector3(0f, 0f, 90f);
				break;
			case 5:
				rotation = new Vector3(270f, 0f, 0f);
				break;
			case 6:
				rotation = new Vector3(0f, 0f, 180f);
				break;
		}
		return rotation;
	}

	/// <summary>
	/// Rotate adds to the current angles rather than setting them, so the dice need
	/// ResetSeZiRotation first to land on the intended faces.
	/// </summary>
	public void SetSeZiRotetion(int max, int min)
	{
		tsz1.Rotate(RotateSeZi(max));
		tsz2.Rotate(RotateSeZi(min));
	}
}
