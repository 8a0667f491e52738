using UnityEngine;

public class PrintScreen : MonoBehaviour {
	public Texture2D textureJiePing;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	void OnGUI(){
		// The 30x30 button sits 70 px from the right edge and is centred on the screen's height.
		if(GUI.Button (new Rect(Screen.width - 70 ,Screen.height/2 - 20,30 ,30 ), textureJiePing)){
			// The timestamp to the second makes file names unique for captures made in different
			// seconds.
			string name = System.DateTime.Now.ToString("yyyyMMddHHmmss");
			Application.CaptureScreenshot("XueZhan"+name+".png");
		}
	}
}
