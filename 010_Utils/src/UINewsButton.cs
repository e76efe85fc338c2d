/*
 * Forwards button presses to HCSDKWrapper to show the news.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewsButton : MonoBehaviour
{

    public void NewsButtonPressed()
    {
        HCSDKWrapper.Instance.ShowNews();
    }

}
