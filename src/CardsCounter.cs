/*
 * Drives a two-digit counter made of two quads, each showing one digit by moving its texture's x
 * offset in steps of a tenth. SetCardCountRef must run first, because every other method uses the
 * child objects it finds by name. ChangeCount shows the remaining tiles from
 * MaJhongControllers.ResidualCards and turns red at 20 or fewer. ChangeEndTime starts a
 * whole-second countdown of endTime seconds, which Update draws and PauseActionTime ends. While 1
 * to 20 tiles remain, the digits also blink through ChangeAlpha.
 */
using UnityEngine;

public class CardsCounter : MonoBehaviour {
	public Texture textureRedFront;
	public Texture defaultTexture;
	Vector2 textureOffset;
	/// <summary>
	/// False while ChangeAlpha fades the digits out; true while it fades them back in.
	/// </summary>
	bool isLock;
	int endCards = 0;
	GameObject cardFront;
	GameObject cardFront2;
	GameObject cardCounter;
	GameObject cardBg;
	GameObject cardBg2;
	public static bool isPushCard=false;
	
	// 计算间隔时间
	public float endTime;
	/// <summary>
	/// Whole-second time at which the countdown reaches zero, set by ChangeEndTime.
	/// </summary>
	float beginTime;
	/// <summary>
	/// Seconds left, recomputed each frame while counting; ResetActionTime reuses the last value.
	/// </summary>
	float overTime = 0;
	bool isStartEnd;
	/// <summary>
	/// Makes the hot music start once per warning phase; only ResetActionTime clears it.
	/// </summary>
	bool isWarning;
	
	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// 显示牌计数器
	/// </summary>
	public void ShowCardCount(){
		// Does nothing until SetCardCountRef has stored the counter.
		if(cardCounter){
			cardCounter.SetActive(true);	
		}
	}

	/// <summary>
	/// 设置牌数对象
	/// </summary>
	/// <param name='cardCountGo'>
	/// 实例对象
	/// </param>
	public void SetCardCountRef(GameObject cardCountGo){
		cardCounter = cardCountGo;
		// FindChild returns null for a missing child, so each of these names must exist or
		// .gameObject throws.
		cardFront = cardCountGo.transform.FindChild("CardFront").gameObject;
		cardFront2 = cardCountGo.transform.FindChild("CardFront2").gameObject;
		cardBg = cardCountGo.transform.FindChild("CardBg").gameObject;
		cardBg2 = cardCountGo.transform.FindChild("CardBg2").gameObject;
	}
	/// <summary>
	/// 开始计数
	/// </summary>
	public void ChangeEndTime(){
		// 报警状态
		if(MaJhongControllers.ResidualCards <= 20 && MaJhongControllers.ResidualCards > 0){
			// Between 1 and 20 tiles both digits turn red, and the isWarning guard keeps repeated
			// calls from requesting the music again.
			cardFront.renderer.material.mainTexture = textureRedFront;
			cardFront2.renderer.material.mainTexture = textureRedFront;
			if(!isWarning){
				isWarning = true;
				AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameHot1);
			}
		}
		// 非报警状态
		else if(MaJhongControllers.ResidualCards > 20 && MaJhongControllers.ResidualCards > 0){
			// Above 20 the default texture returns; at 0 or below the texture is left as it was.
			cardFront.renderer.material.mainTexture = defaultTexture;
			cardFront2.renderer.material.mainTexture = defaultTexture;
		}
		cardCounter.SetActive(true);
		cardFront.SetActive(true);
		cardFront2.SetActive(true);
		cardBg.SetActive(true);
		cardBg2.SetActive(true);
		// Rounding up to whole seconds makes the value drop once per second: with endTime 15 at
		// fixedTime 3.2, beginTime is 19 and Update first shows 15.
		beginTime = endTime + Mathf.CeilToInt(Time.fixedTime);
		isStartEnd = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(isStartEnd){
			overTime = beginTime - Mathf.CeilToInt(Time.fixedTime);

			// Ends the countdown once it reaches zero or goes above endTime; PauseActionTime then
			// moves both digits to the zero cell.
			if(overTime > endTime || overTime <= 0){
				isStartEnd = false;
				PauseActionTime ();
				return;
			}
			// 计算十位
			int tens = (int)overTime / 10;
			// 计算个位
			int ones = (int)overTime > 99 ? (int)overTime % 100 : (int)overTime % 10;

			// 修改贴图
			textureOffset = cardFront.renderer.material.mainTextureOffset;
			// Each digit cell is a tenth of the texture width, so 37 seconds puts the first quad
			// at x 0.3 and the second, which shows the ones digit below 100, at 0.7.
			textureOffset.x = tens/10f;
            cardFront.renderer.material.mainTextureOffset = textureOffset;

			textureOffset = cardFront2.renderer.material.mainTextureOffset;
			textureOffset.x = ones/10f;
            cardFront2.renderer.material.mainTextureOffset = textureOffset;

			// 事件方法
			if(MaJhongControllers.ResidualCards <= 20 && MaJhongControllers.ResidualCards > 0)
			{
				// Blinks both digits one step per frame, but only while 1 to 20 tiles remain.
				ChangeAlpha (cardFront,cardFront2);
			}
		}
	}
	/// <summary>
	/// 切换计数时间
	/// </summary>
	/// <param name='totalCd'>
	/// 剩余牌数
	/// </param>
	public void ChangeCount(int totalCd){
		// Negative counts are ignored and leave the display as it was.
		if(totalCd < 0){
			return;
		}

		// Unlike ChangeEndTime there is no isWarning guard, so UpdateBgMusic is called on every
		// call at 20 or fewer, including 0.
		if(totalCd <= 20) {
			AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameHot1);
			cardFront.renderer.material.mainTexture = textureRedFront;
			cardFront2.renderer.material.mainTexture = textureRedFront;
		}else {
			cardFront.renderer.material.mainTexture = defaultTexture;
			cardFront2.renderer.material.mainTexture = defaultTexture;
		}


		// 计算十位
		int tens = MaJhongControllers.ResidualCards / 10;
		// 计算个位
		int ones = MaJhongControllers.ResidualCards > 99 ? MaJhongControllers.ResidualCards % 100 : MaJhongControllers.ResidualCards % 10;
		
		// 修改贴图
		textureOffset = cardFront.renderer.material.mainTextureOffset;
		// The digits come from MaJhongControllers.ResidualCards, not totalCd, which only picks the
		// texture; 45 tiles gives offsets 0.4 and 0.5.
		textureOffset.x = tens/10f;
		cardFront.renderer.material.mainTextureOffset = textureOffset;
		
		textureOffset = cardFront2.renderer.material.mainTextureOffset;
		textureOffset.x = ones/10f;
		cardFront2.renderer.material.mainTextureOffset = textureOffset;	
	}
	/// <summary>
	/// 牌数计数器透明度设置
	/// </summary>
	/// <param name='go'>
	/// 对象2
	/// </param>
	/// <param name='go2'>
	/// 对象1
	/// </param>
	void ChangeAlpha(GameObject go, GameObject go2){
		// Triangle-wave blink: alpha drops 0.06 per call until it reaches 0, then rises until it
		// reaches 1.2 before falling again, so one full cycle from 1 takes about 37 calls.
		Color c = go.renderer.material.color;
		if(c.a>0 && !isLock)
		{
			c.a -= 0.06f;
			if(c.a <= 0){
				isLock = true;
			}
		}
		else if(isLock)
		{
			c.a += 0.06f;
			if(c.a >= 1.2){
				isLock = false;
			}
		}
		// Only go's colour is read, so both quads always share the same alpha.
		go2.renderer.material.color = c;
		go.renderer.material.color = c;
	}
	/// <summary>
	/// 重置倒数控制器并隐藏倒数控制器
	/// </summary>
	public void ResetActionTime(){
		// 重置声明变量
		isWarning = false;
		// Clearing isWarning lets ChangeEndTime start the hot music again, and clearing isStartEnd
		// stops Update from ticking.
		isStartEnd = false;
		// 计算十位
		int tens = (int)overTime / 10;
		// 计算个位
		int ones = (int)overTime > 99 ? (int)overTime % 100 : (int)overTime % 10;
		
		// 修改贴图
		Color c = cardFront.renderer.material.color;
		// Restores full opacity in case the blink left the quads faded.
		c.a = 1;
		cardFront.renderer.material.color = c;
		cardFront2.renderer.material.color = c;
		
		
		// 重置贴图
		cardFront.renderer.material.mainTexture = defaultTexture;
		cardFront2.renderer.material.mainTexture = defaultTexture;
		
		// 修正贴图
		textureOffset = cardFront.renderer.material.mainTextureOffset;
		// These digits come from the last countdown value, not from the tile count.
		textureOffset.x = tens/10f;
		cardFront.renderer.material.mainTextureOffset = textureOffset;
		
		textureOffset = cardFront2.renderer.material.mainTextureOffset;
		textureOffset.x = ones/10f;
		cardFront2.renderer.material.mainTextureOffset = textureOffset;	
		
		// 隐藏对象
		cardFront.SetActive(false);
		cardFront2.SetActive(false);
		cardBg.SetActive(false);
		cardBg2.SetActive(false);
		// Hides the whole counter until ShowCardCount or ChangeEndTime activates it again.
		cardCounter.SetActive(false);
	}
	/// <summary>
	/// 暂停倒计时器
	/// </summary>
	public void PauseActionTime(){
		// Called by Update when the countdown ends. It shows 00 at full opacity but keeps
		// whichever red or default texture was already set.
		isStartEnd = false;
		// 修改贴图
		textureOffset = cardFront.renderer.material.mainTextureOffset;
		textureOffset.x = 0;
		cardFront.renderer.material.mainTextureOffset = textureOffset;
		
		textureOffset = cardFront2.renderer.material.mainTextureOffset;
		textureOffset.x = 0;
		cardFront2.renderer.material.mainTextureOffset = textureOffset;	
		
		cardFront.SetActive(true);
		cardFront2.SetActive(true);
		
		Color c = cardFront.renderer.material.color;
		c.a = 1;
		cardFront.renderer.material.color = c;
		cardFront2.renderer.material.color = c;
	}
	/// <summary>
	/// 恢复显示牌数
	/// </summary>
	public void ResetNumber(){
		// 计算十位
		int tens = MaJhongControllers.ResidualCards / 10;
		// 计算个位
		int ones = MaJhongControllers.ResidualCards > 99 ? MaJhongControllers.ResidualCards % 100 : MaJhongControllers.ResidualCards % 10;
		
		// 修改贴图
		
		Color c = cardFront.renderer.material.color;
		c.a = 1;
		cardFront.renderer.material.color = c;
		cardFront2.renderer.material.color = c;
		
		
		// 重置贴图
		cardFront.renderer.material.mainTexture = defaultTexture;
		// The default texture is used even when 20 or fewer tiles remain, until ChangeCount or
		// ChangeEndTime switches to red again.
		cardFront2.renderer.material.mainTexture = defaultTexture;
		
		// 修正贴图
		textureOffset = cardFront.renderer.material.mainTextureOffset;
		textureOffset.x = tens/10f;
		cardFront.renderer.material.mainTextureOffset = textureOffset;
		
		textureOffset = cardFront2.renderer.material.mainTextureOffset;
		textureOffset.x = ones/10f;
		cardFront2.renderer.material.mainTextureOffset = textureOffset;	
	}
}
