/*
 * Picks one cell of a sprite-sheet grid from the elapsed time and points the renderer's material
 * at it. Each call sets a single frame, so it must be called every frame to play the frames in a
 * loop.
 */
using UnityEngine;

public class AnimationSprite : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	public void playAniSprite (int columnSize, int rowSize, int colFrameStart, int rowFrameStart, int totalFrames, int framesPerSecond) {
		//Calculate index    
		int index = (int)(Time.time * framesPerSecond);
		//repeat when exhausting all frames    
		index = index % totalFrames;

		//Size of every tile        
		Vector2 size = new Vector2(1.0f / columnSize, 1.0f / rowSize);
		//split into horizontal and vertical index
		float uIndex = index % columnSize;
		// With 4 columns, index 6 gives column 2 and row 1.
		float vIndex = index / columnSize;

		//build offset
		//vÂùêÊ†áÁöÑËÆ°ÁÆóÂèñÂèç“
		Vector2 offset = new Vector2((uIndex+colFrameStart)*size.x, 1-size.y-(vIndex+rowFrameStart)*size.y);    
		renderer.material.mainTextureOffset = offset;        
		renderer.material.mainTextureScale = size;
	}

}
