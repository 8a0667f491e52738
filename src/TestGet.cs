/*
 * Scrolls one named material's texture sideways while isFlash is set; Start must find that
 * material first.
 */
using UnityEngine;

public class TestGet : MonoBehaviour {
	public GameObject cube2;

	public bool isFlash = false;

	private Material faslh;

	private Vector2 off;

	void Start () {

		Material[] m = this.gameObject.renderer.materials;

		off = Vector2.zero;

		foreach(Material ma in m)

		{
			if(ma.name.Equals("colar1Flash (Instance)"))

			{

				faslh = ma;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isFlash)
		{
			// Adding 0.001 per frame wraps back to 0 after about 1000 frames.
			off.x+=0.001f;
			faslh.mainTextureOffset = off;

			if(off.x >=1f)
			{
				off.x = 0f;
			}
		}
	}

	public GameObject GetCubes()
	{
		return cube2;
	}
}
