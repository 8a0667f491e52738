/*
 * Shows a two-digit countdown with sprites. beginTime turns the given seconds into an end point on
 * the Time.fixedTime clock. Update then derives the remaining whole seconds each frame, writes
 * them into the sprite names, and hides the object when the count reaches zero.
 */
using UnityEngine;

public class ShowTime : MonoBehaviour
{

    public GameObject time1 = null;
    public GameObject time2 = null;

    public int endTime = 15;

    private int currentTime = 0;

    private UISprite time1Spr = null;
    private UISprite time2Spr = null;

    private bool isStart = false;
    void Start()
    {
        time1Spr = time1.GetComponent<UISprite>();
        time2Spr = time2.GetComponent<UISprite>();
    }

    void Update()
    {
        if (isStart)
        {
            // Example: beginTime(true, 15) at fixedTime 3.2 sets endTime to 19; at fixedTime 10.5
            // the count is 19 - 11 = 8, so the tens sprite hides and time2 shows 8.
            currentTime = endTime - Mathf.CeilToInt(Time.fixedTime);
            if (currentTime > endTime || currentTime <= 0)
            {
                isStart = false;
                gameObject.SetActive(false);
                return;
            }
            if (currentTime < 10)
            {
                time1.SetActive(false);
            }
            char[] array = currentTime.ToString().ToCharArray();
            if (array.Length > 0 && currentTime >= 10)
            {
                time1Spr.spriteName = "time/" + array[0].ToString();
                time2Spr.spriteName = "time/" + array[1].ToString();
            }
            if (array.Length > 0 && currentTime < 10)
            {
                time2Spr.spriteName = "time/" + array[0].ToString();
            }
        }
    }

    public void beginTime(bool state, int time)
    {
        if (!state || time <= 0)
        {
            gameObject.SetActive(false);
            isStart = state;
            return;
        }
        endTime = time;
        gameObject.SetActive(true);
        endTime += Mathf.CeilToInt(Time.fixedTime);
        isStart = state;
        time1.SetActive(true);
        time2.SetActive(true);
    }

}
