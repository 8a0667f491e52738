// Stands in for NGUI's UIPopupList: keeps the chosen entry of a drop-down list.
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public string selection;
}
