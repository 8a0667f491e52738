using UnityEngine;

public class TooltipController : MonoBehaviour
{
    /// <summary>
    /// The first instance looks up the scene object named "Tooltip" and hides it; all instances
    /// share that one tooltip.
    /// </summary>
    private static GameObject Tooltip = null;
    void Start()
    {
        //桌面标题
        if (Tooltip == null)
        {
            Tooltip = GameObject.Find("Tooltip");
            //关闭标题
            Tooltip.SetActive(false);
        }
    }

    /// <summary>
    /// OnMouseEnter and OnMouseExit need a Collider on this object, and they fire only through a
    /// camera raycast.
    /// </summary>
    private void OnMouseEnter()
    {
        Tooltip.SetActive(true);
    }

    //当鼠标移开时
    private void OnMouseExit()
    {
        Tooltip.SetActive(false);
    }
}
