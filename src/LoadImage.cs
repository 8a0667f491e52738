/*
 * Reads an XML config under the data folder and, for each child of its config element, requests
 * the .jpg named by that child's img attribute, one at a time; a missing config is logged as an
 * error.
 */
using UnityEngine;
using System.Xml;
using System.Collections;

public class LoadImage : MonoBehaviour {
	
	private string imagePath = string.Empty;
	private string tempPath = string.Empty;
	private Texture[] images;
	private WWW www;
	private string xmlPath = "/ImageConfig.xml";
	private int imageCount;
	private string debugMessage = string.Empty;

	// Use this for initialization
	private IEnumerator Start() {
		xmlPath = Application.dataPath + "/Resources/XML"+ xmlPath;
		// imagePath starts empty, so this resolves to the folder above the data folder.
		imagePath = Application.dataPath + "/.."+ imagePath;
		if(System.IO.File.Exists(xmlPath)){
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(xmlPath);
			XmlNodeList nodeList = xmlDoc.SelectSingleNode("config").SelectNodes("*");
			imageCount = nodeList.Count;
			images = new Texture[imageCount];
			int j=0;
			foreach(XmlElement element in nodeList){				
				tempPath = imagePath + element.GetAttribute("img")+".jpg";
				Debug.Log(element.GetAttribute("img")+".jpg"+"://name:"+element.GetAttribute("name"));
				debugMessage = tempPath;
				if(www != null){
					www.Dispose();
				}
				www = new WWW("file://" + tempPath);
				// Suspends the coroutine until this request finishes, so files load strictly in
				// order.
				yield return www;
				if(www.isDone){
				}
				j++;
			}
		}else{
			debugMessage = "xml file is not found";
			Debug.LogError(debugMessage);			
		}
	}
	
		
	// Update is called once per frame
	private void Update () {
	
	}
	
	private void OnGUI(){		
	}
}
