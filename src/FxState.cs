/*
 * Plays the particle system each time the object is enabled and hides it after showTime seconds.
 * On hiding, it moves the object back under the object named Scence so it can be enabled again.
 * ExitInvoke cancels the pending timer and hides it at once.
 */
using UnityEngine;

public class FxState : MonoBehaviour {
	// Use this for initialization
	ParticleSystem particle=null;
	Transform baseScene=null;
	public float showTime =1;
	void Awake(){
		baseScene = GameObject.Find("Scence").transform;
		particle = gameObject.GetComponent<ParticleSystem>();
	}
	void OnEnable(){
		particle.Play();
		Invoke("Hides",showTime);
	}
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy(){
		Debug.LogError("FX Must Destroy:"+gameObject.name+"/Parent:"+gameObject.transform.parent.name);
	}
	/// <summary>
	/// 隐藏操作
	/// </summary>
	void Hides(){
		gameObject.transform.parent = baseScene;
		particle.Stop(true);
		gameObject.SetActive(false);
	}
	/// <summary>
	/// 退出调用
	/// </summary>
	public void ExitInvoke(){
		CancelInvoke("Hides");
		Hides();
	}
}
