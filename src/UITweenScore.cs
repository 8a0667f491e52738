using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 杠分数: the kong score floats up over a seat. The label is the seat's Score object
/// (HandController.scoreTweenObj, a UILabel); after showTime it is emptied and moved back.
/// </summary>
public class UITweenScore : MonoBehaviour
{
    public Vector3 tweenOffset = new Vector3(0f, 40f, 0f);
    public float tweenTime = 0.5f;
    public float showTime = 2f;

    //每个座位分数的原位置
    private Dictionary<int, Vector3> scorePosKV = new Dictionary<int, Vector3>();

    /// <summary>
    /// isRain: a concealed kong (下雨); otherwise an exposed one (刮风).
    /// </summary>
    public void CreateScoreUI(int viewID, int score, bool isRain)
    {
        GameObject label = GameLogic.mapHandCTR[viewID].scoreTweenObj;
        // The first score of a seat keeps its resting place, so overlapping scores do not drift.
        if (!scorePosKV.ContainsKey(viewID))
        {
            scorePosKV.Add(viewID, label.transform.localPosition);
        }
        Vector3 pos = scorePosKV[viewID];
        string fen = score > 0 ? "+" + score : score.ToString();
        label.GetComponent<UILabel>().text = (isRain ? "下雨" : "刮风") + fen;
        label.transform.localPosition = pos;
        LeanTween.moveLocal(label, pos + tweenOffset, tweenTime);
        StartCoroutine(WaitReturn(label, pos));
    }

    IEnumerator WaitReturn(GameObject label, Vector3 pos)
    {
        yield return new WaitForSeconds(showTime);
        label.GetComponent<UILabel>().text = string.Empty;
        LeanTween.moveLocal(label, pos, 0.1f);
    }
}
