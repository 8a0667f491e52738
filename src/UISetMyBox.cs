/*
 * Shows a hand model through the UIHandCamera object. SetUIHand puts the camera at manCamera when
 * sex is 1 and at womenCamera otherwise, parents the hand under it and shows the camera's render
 * texture in uiHandTexture. Enabling and disabling this component then switches the camera, the
 * texture and the hand's @Wait animation on and off.
 */
using UnityEngine;

public class UISetMyBox : MonoBehaviour
{
    public GameObject UIBoxPanel;
    public GameObject myPanelButton;
    public UITexture uiHandTexture;

   
    public Vector3 manCamera;
    public Vector3 womenCamera;
    private GameObject uiHandGO;
    private GameObject handCameraGO;
    private Camera uiHandCamera;

    void Start()
    {
        myPanelButton.SetActive(false);
        UIBoxPanel.SetActive(false);
        uiHandTexture.gameObject.SetActive(false);
        handCameraGO = GameObject.Find("UIHandCamera");
    }

    public void SetUIHand(GameObject hand, byte sex)
    {
        if (sex == 1)
        {
            handCameraGO.transform.localPosition = manCamera;
        }
        else
        {
            handCameraGO.transform.localPosition = womenCamera;
        }
        uiHandGO = hand;
        hand.transform.parent = handCameraGO.transform;
        uiHandCamera = handCameraGO.GetComponent<Camera>();
        uiHandTexture.mainTexture = uiHandCamera.targetTexture;
        myPanelButton.SetActive(true);
    }

    private void OnEnable()
    {
        // Until SetUIHand has stored a hand, enabling and disabling change nothing.
        if (uiHandGO)
        {
            handCameraGO.SetActive(true);
            uiHandGO.SetActive(true);

            uiHandGO.animation.CrossFade("@Wait");
            uiHandTexture.gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        if (uiHandGO)
        {
            uiHandTexture.gameObject.SetActive(false);
            handCameraGO.SetActive(false);
            uiHandGO.animation.Stop();
        }
    }
}
