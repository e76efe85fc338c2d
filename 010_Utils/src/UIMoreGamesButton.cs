/*
 * Forwards button presses to HCSDKWrapper to show more games.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMoreGamesButton : MonoBehaviour
{
    public void MoreGamesPressed()
    {
        HCSDKWrapper.Instance.ShowMoreGames();
    }
}
