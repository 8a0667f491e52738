/*
 * Once BeginRotation is called, spins the object 20 degrees about its local y axis on every
 * physics step and never stops.
 */
using UnityEngine;

public class PointEvt : MonoBehaviour {
	
	private Color c;
	
	void Start () {
		c = gameObject.renderer.material.color;
	}
	
    private float offset;
	private bool isRota;
	
	void FixedUpdate () {
	    if (isRota) {
            transform.Rotate(new Vector3(0,-20,0),Space.Self);
		}
	}
    /// <summary>
    /// 开始旋转
    /// </summary>
    public void BeginRotation()
    {
        isRota = true;
    }
}
