/*
 * Carries one UIDinQueTime.EU_DinQue value as data; its Start does nothing.
 */
using UnityEngine;

public class SelectModechild : MonoBehaviour {
	/*
	 * UI订缺action管理
	 * */
	// Use this for initialization
	public UIDinQueTime.EU_DinQue key;
	void Start () {
	
	}
	
}
