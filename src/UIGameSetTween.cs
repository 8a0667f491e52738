/*
 * Slides tweenGameObject between FromPos and ToPos as the mouse enters or leaves a screen-corner
 * region, and greys or colours the labels of four check boxes. Update compares
 * Input.mousePosition, in pixels from the bottom-left, with outPos to show and with inPos to hide,
 * and toggles isTweenOut so each move starts once per crossing.
 */
using UnityEngine;
using LC;
public class UIGameSetTween : UITweener
{
    public Vector3 FromPos;
    public Vector3 ToPos;
    public bool isTweenOut = false;
    public GameObject tweenGameObject;

    public Vector2 outPos;
    public Vector2 inPos;

    public GameObject ck1;
    public GameObject ck2;
    public GameObject ck3;
    public GameObject ck4;

    /// <summary>
    /// This component's own OnUpdate does nothing; it only supplies duration, and a TweenPosition
    /// begun on the target does the motion.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {

    }
    void Start()
    {

    }
    void Update()
    {
        if (isTweenOut == false)
        {
            if (Input.mousePosition.x <= outPos.x)
            {
                if (Input.mousePosition.y <= outPos.y)
                {
                    ShowInfo(tweenGameObject);
                    isTweenOut = !isTweenOut;
                }
            }
        }
        if (isTweenOut == true)
        {
            if (Input.mousePosition.x >= inPos.x || Input.mousePosition.y >= inPos.y)
            {
                DisShowInfo(tweenGameObject);
                isTweenOut = !isTweenOut;
            }
        }
    }

    public void ShowInfo(GameObject twGO)
    {
        TweenPosition tp = UITweener.Begin<TweenPosition>(twGO, duration);
        tp.from = FromPos;
        tp.to = ToPos;


        // With no duration the tween jumps to the 0.3 point of the path and is switched off
        // instead of animating.
        if (duration <= 0f)
        {
            tp.Sample(Mathf.Clamp01(0.3f), true);
            tp.enabled = false;
        }
    }

    public void DisShowInfo(GameObject twGO)
    {
        TweenPosition tp = UITweener.Begin<TweenPosition>(twGO, duration);
        tp.from = ToPos;
        tp.to = FromPos;


        if (duration <= 0f)
        {
            tp.Sample(Mathf.Clamp01(0.3f), true);
            tp.enabled = false;
        }
    }

    void OnActivate(bool isCheck)
    {
        UILabel label = ck1.GetComponentInChildren<UILabel>();
        label.color = isCheck ? Color.white : Color.grey;
    }

    void OnActivate1(bool isCheck)
    {
        UILabel label = ck2.GetComponentInChildren<UILabel>();
        label.color = isCheck ? Color.white : Color.grey;
    }

    void OnActivate2(bool isCheck)
    {
        UILabel label = ck3.GetComponentInChildren<UILabel>();
        label.color = isCheck ? Color.white : Color.grey;
    }

    void OnActivate3(bool isCheck)
    {
        UILabel label = ck4.GetComponentInChildren<UILabel>();
        // The fourth box uses red for its checked state instead of white.
        label.color = isCheck ? Color.red : Color.grey;
    }
}
