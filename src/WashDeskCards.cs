using UnityEngine;

/// <summary>
/// 推牌: the washing cube (GameLogic.PushCube) sweeps across the table by pushOffset, pushing the
/// loose tiles off onto the floor (DestoryAllCard), then goes back to where it rests.
/// </summary>
public class WashDeskCards : MonoBehaviour
{
    public Vector3 pushOffset = new Vector3(0f, 0f, -2f);
    public float pushTime = 1.0f;
    public float backTime = 0.5f;

    private Vector3 startPos;

    void Awake()
    {
        startPos = transform.localPosition;
    }

    public void PushAllCards()
    {
        transform.localPosition = startPos;
        LeanTween.moveLocal(gameObject, startPos + pushOffset, pushTime);
        Invoke("BackToStart", pushTime);
    }

    void BackToStart()
    {
        LeanTween.moveLocal(gameObject, startPos, backTime);
    }
}
