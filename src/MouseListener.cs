/*
 * Handles the mouse on one hand tile. SetCardInfo, InitCardInfo and SetCardFlash must run before
 * any hover, because the handlers use the card data, the original collider and the border and tips
 * objects they store. Resting over a selectable tile for 0.1 s raises it, enlarges its collider
 * and may show winning-tile tips. Leaving lowers it again, and clicking a raised tile discards it
 * through GameLogic. Setting isTween rotates the tile to eulerAng after 0.5 s and, for the
 * player's own seat, allows discarding again.
 */
using UnityEngine;
using System.Collections;

public class MouseListener : MonoBehaviour {
		
	/// <summary>
	/// Collider size and centre recorded by InitCardInfo; lowering the tile and ResetBoxColider
	/// restore them.
	/// </summary>
	private Vector3 coldSize=Vector3.zero;
	private Vector3 newSize=Vector3.zero;
	private Vector3 coldCent=Vector3.zero;

    public CardInfo cardInfo;
	public int GroupID;
	public byte CardID;
    int PostionID;  //公记牌局2D所在UI界面编号
	public Vector3 moveMJPos;
	/// <summary>
	/// Resting position the tile returns to on mouse exit and that raises are measured from.
	/// </summary>
	public Vector3 oldMJPos;

	BoxCollider GoCollid;
	/// <summary>
	/// Set from outside to start the delayed rotation; Update clears it in the same frame.
	/// </summary>
	public bool isTween;
	public bool isColor=true;
	float time = 0.5f;
	public Vector3 eulerAng;
	public bool isActionRotationCard;

	bool isMouse;   //是否可点击
	bool isFlash;
	bool beginTween;
    /// <summary>
    /// True while the pointer is over a selectable tile; the delayed raise and OnMouseDown both
    /// check it.
    /// </summary>
    bool listen;
    /// <summary>
    /// True while the tile is raised.
    /// </summary>
    bool isJump;
	float tweenEndTime;

	Material flashMat;
    GameObject myFlash;
    GameObject fxKuang;
    HuCardTipsItem huCardTips;
    UITing tingUI;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(isTween){
			isTween = false;
			// The deadline uses fixed time: a start at fixedTime 10 applies the rotation once
			// fixedTime reaches 10.5.
			tweenEndTime = time + Time.fixedTime;
			beginTween = true;
		}
		
		if(beginTween && tweenEndTime <= Time.fixedTime){
			beginTween = false;
			// Snaps straight to eulerAng, with no interpolation.
			gameObject.transform.eulerAngles = eulerAng;
            if (cardInfo.ViewID == GameLogic.selfViewID)
            {
                    GameLogic.instance.uiGangPenghu.ShowSelect(cardInfo.MaskID);//自己才显示
                // The discard timer starts only when MaskID is below 1; MaskID is zeroed
                // afterwards either way.
                if (cardInfo.MaskID < 1)
                {
                    GameLogic.instance.uiTimeSize.SetOutCardBegin(true);
                }
                GameLogic.isAllowMe = true;
                cardInfo.MaskID = 0;
            }
		}
		
		if(isFlash){
			Vector2 offset = flashMat.mainTextureOffset;
            offset.y -= 0.03f;//贴图变换速度
			// Scrolls the flash texture down and wraps from below -0.12 back to 0.6, the same
			// start that SetCardFlashState uses.
			if(offset.y < -0.12f)
			{
				offset.y = 0.6f;
			}
			flashMat.mainTextureOffset = offset;
		}
	}
	
	public void InitCardInfo(){
		GoCollid = GetComponent<BoxCollider>();
		// Must run before any raise or reset, because lowering restores these stored values.
		coldSize= GoCollid.size;
		coldCent= GoCollid.center;
		isMouse = false;
	}
	
	void OnMouseEnter(){
        try
        {
            if (isMouse && !GameLogic.isLock)
            {
                // The coroutine starts before the border is touched. If fxKuang is null, the catch
                // stores a border from GameLogic, and JumpMJ then activates that border 0.1 s
                // later.
                StartCoroutine(waitTime(0.1f));
                fxKuang.transform.parent = gameObject.transform;
                fxKuang.transform.localPosition = new Vector3(0f, 0.1f, 0f);
                fxKuang.transform.localEulerAngles = Vector3.zero;
            }
        }
        catch (System.Exception e)
        {
            fxKuang = GameLogic.instance.FxGetByID(GameLogic.EU_EFFECT_ID.FX_KUNAG_CARDTEMP);
            Debug.LogError(e);
        }
        
	}

	void OnMouseOver(){
        if (isMouse)
        {
            // Runs every frame of the hover, so listen follows changes to isMouse made during it.
            listen = true;
        }
        else
        {
            listen = false;
        }
	}
    /// <summary>
    /// Waits the time.
    /// </summary>
    /// <returns>The time.</returns>
    /// <param name="time">Time.</param>
    IEnumerator waitTime(float time)
    {
        yield return new WaitForSeconds(time);
        // The tile only rises if the pointer is still there after the delay, so quickly passing
        // over it does nothing.
        if(listen){
            JumpMJ();
            if(huCardTips != null) {
                // Tips appear only for tiles that SetHuCardTips has marked.
                tingUI.CreateTingTips(huCardTips);
            }
        }
    }
    /// <summary>
    /// 上移手牌
    /// </summary>
    void JumpMJ()
    {
        isJump = true;
        // Called with true here and with false on lowering or discard, so each raise is paired
        // with a release.
        GameLogic.CheckDeskCardByID(CardID, true);
        AudioPlayCtr.instance.PlayAudio_HandSelect();
        // Always measured from oldMJPos, so repeated raises do not stack.
        moveMJPos = oldMJPos + new Vector3(0f, 0.05f, 0f);
        LeanTween.move(gameObject, moveMJPos, 0.1f);
        // The collider grows 0.1 in z while raised; OnMouseExit puts coldSize back.
        newSize = coldSize + new Vector3(0, 0, 0.1f);
        GetComponent<BoxCollider>().size = newSize;
        fxKuang.SetActive(true);
    }
	
	void OnMouseExit(){
        listen = false;
        // Only a raised tile is lowered. If isMouse was turned off while it was up, this branch is
        // skipped and the tile stays raised.
        if (isJump && isMouse)
        {
            GameLogic.CheckDeskCardByID(CardID, false);
            AudioPlayCtr.instance.PlayAudio_HandSelect();
            isJump = false;
            LeanTween.move(gameObject, oldMJPos, 0.1f);
            GetComponent<BoxCollider>().size = coldSize;
            if(huCardTips != null) {
                tingUI.DestoryUI();
            }
            fxKuang.SetActive(false);
        }
	}

	void OnMouseDown(){
        try
        {
            if (isMouse && GameLogic.isAllowMe)
            {
                // A discard needs the tile raised, the pointer still on it and
                // GameLogic.isAllowMe. Clearing isJump and isMouse first blocks a second click and
                // keeps OnMouseExit from lowering the tile.
                if (isJump && listen && GameLogic.isAllowMe)
                {
                    isJump = isMouse = false;
                    // A pending peng or gang choice is given up before the discard goes ahead.
                    if (GameLogic.isAllowMe && GameLogic.isWaitPengGang){
                        GameLogic.instance.UIRoots.GetComponent<UIGangPengHu>().GiveUpButton();
                    }
                    GameLogic.PlayerHopeOutACardDo(gameObject);
                    GameLogic.instance.PutOutCardCheck(cardInfo, true);
                    GameLogic.CheckDeskCardByID(CardID, false);
                    if (huCardTips != null) {
                        tingUI.DestoryUI();
                        huCardTips = null;
                    }
                    SetCardFlashState(false);
                    fxKuang.SetActive(false);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
	}
    /// <summary>
    /// Rests the box colider.
    /// </summary>
    public void ResetBoxColider(){
        // Also makes the tile unselectable until SetCardIsMouse or SetCardInfo enables it again.
        isMouse = false;
        isJump = false;
		GetComponent<BoxCollider>().size = coldSize;
		GetComponent<BoxCollider>().center = coldCent;
	}
    /// <summary>
    /// Offs the box collider.
    /// </summary>
	public void OffBoxCollider(){
		// Turns the collider into a trigger for 0.25 s; each call schedules its own restore.
		GetComponent<BoxCollider>().isTrigger =true;
		Invoke("OnBoxCollider",0.25f);
	}
    /// <summary>
    /// Ons the box collider.
    /// </summary>
	void OnBoxCollider(){
		GetComponent<BoxCollider>().isTrigger =false;
	}
	
	/// <summary>
	/// Gets the use pos I.
	/// </summary>
	/// <returns>The use pos I.</returns>
	public int GetUsePosID(){
		return this.PostionID;
	}
	/// <summary>
	/// Sets the use pos I.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetUsePosID(int id){
		this.PostionID=id;
        // Keeps the card data's position in step with this component's copy.
        cardInfo.PostionID = id;
	}
    /// <summary>
    /// Sets the new pos I.
    /// </summary>
    /// <param name="card">Card.</param>
    /// <param name="posID">Position I.</param>
    public void SetNewPosID(GameObject card,int posID)
    {
        // Expects a child named posID that holds a child Label with a UILabel; if either is
        // missing, this throws.
        Transform posTrans = card.transform.FindChild("posID");
       
        posTrans.FindChild("Label").GetComponent<UILabel>().text = posID.ToString();
    }
    /// <summary>
    /// Sets the card is mouse.
    /// </summary>
    /// <param name="isMouseTemp">If set to <c>true</c> is mouse temp.</param>
	public void SetCardIsMouse(bool isMouseTemp){
		isMouse = isMouseTemp;
		// Turning selection off also stops the flash, if one has been assigned.
		if(!isMouse && myFlash){
			SetCardFlashState(false);
		}
	}
    /// <summary>
    /// Sets the card flash.
    /// </summary>
    /// <param name="flash">Flash.</param>
    /// <param name="fxBorder">Fx border.</param>
    /// <param name="tingUIRef">Ting U iref.</param>
    public void SetCardFlash(GameObject flash, GameObject fxBorder, UITing tingUIRef)
    {
		myFlash = flash;
		// The flash starts hidden at zero local position until SetCardFlashState turns it on.
		myFlash.SetActive(false);
		flashMat = myFlash.renderer.material;
		flash.transform.localPosition = Vector3.zero;
		flash.transform.localEulerAngles = Vector3.zero;
		fxKuang = fxBorder;
        tingUI = tingUIRef;
	}
    /// <summary>
    /// Sets the card flash state.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetCardFlashState(bool state){
        try
        {
            // Every state change restarts the scroll at 0.6. If flashMat is unset, the catch looks
            // up an object named FlashMe instead and leaves flashMat unset.
            flashMat.mainTextureOffset = new Vector2(0f, 0.6f);
            myFlash.SetActive(state);
            isFlash = state;
        }
        catch (System.Exception e)
        {
            myFlash = GameObject.Find("FlashMe");
            Debug.LogError(e);
        }
	}
    /// <summary>
    /// Sets the hu card tips.
    /// </summary>
    /// <param name="tipItem">Tip item.</param>
    /// <param name="isInit">If set to <c>true</c> is init.</param>
    public void SetHuCardTips(HuCardTipsItem tipItem,bool isInit){
        // Clearing tips also calls DestoryUI, so SetCardFlash must have set tingUI first.
        if(isInit)
        {
            huCardTips = tipItem;
            SetCardFlashState(true);
        }
        else
        {
            huCardTips = null;
            SetCardFlashState(false);
            tingUI.DestoryUI();
        }
    }
	/// <summary>
	/// Sets the card info.
	/// </summary>
	/// <param name="cdinfo">Cdinfo.</param>
	/// <param name="oldPos">Old position.</param>
	/// <param name="isOnMouse">If set to <c>true</c> is on mouse.</param>
	public void SetCardInfo(CardInfo cdinfo,Vector3 oldPos,bool isOnMouse){
		this.PostionID=cdinfo.PostionID;
		this.CardID = cdinfo.CardID;
		this.GroupID = cdinfo.GroupID;
		this.cardInfo = cdinfo;
		this.oldMJPos = oldPos;
		this.isMouse = isOnMouse;

        // A CardID of 0 keeps the current textures. Other ids load "colar" plus the id and its
        // "_NRM" normal map, so 17 gives colar17 and colar17_NRM.
        if (cdinfo.CardID > 0)
        {//牌花色转换
            string tempColar = "colar" + CardID;
			tempColar.Trim();
			try{
				gameObject.renderer.material.mainTexture  = ResLoadController.cardsKV[tempColar];
                //法线纹理变换
                tempColar += "_NRM";
                gameObject.renderer.material.SetTexture("_BumpMap", ResLoadController.cardsKV[tempColar.Trim()]);//法线贴图
            }
			catch(System.Exception e){
				// If either lookup throws, the error is logged and any texture already assigned
				// stays.
				Debug.LogError("Error>>>>>:"+e.Message);
			}
        }
	}
}
