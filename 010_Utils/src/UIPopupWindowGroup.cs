/*
 * Tracks the single active popup window of a group and decides whether adverts may show, which
 * IsShowAds reports. Showing a window closes the previous one. Adverts are then enabled only if
 * the window's type matches a group listed in adsGroups. Hiding the active window, or enabling
 * this component, falls back to whether EmptyScreen is listed.
 */
using System.Linq;

using UnityEngine;

public class UIPopupWindowGroup : MonoBehaviour, IAdsActivator
{
	private enum PopupGroup
    {
		DeckEditor,
		EmptyScreen,
		Shop,
		Library,
		Achievements,
		None
	}

	protected UIDialogBase m_activeWindow;

    /// <summary>
    /// The default lists only None, which matches no check, so adverts stay off until other groups
    /// are set.
    /// </summary>
    [SerializeField]
	private PopupGroup[] adsGroups = new[]{PopupGroup.None};
    private bool isShowAds;

    private void OnEnable()
    {
        isShowAds = adsGroups.Contains(PopupGroup.EmptyScreen);
    }

    private void OnDisable()
    {
        isShowAds = false;
    }

    public void OnWindowShowing(UIDialogBase window)
	{
		if (m_activeWindow != null && m_activeWindow != window)
		{
			m_activeWindow.CloseWindow();
		}
		m_activeWindow = window;

        // isShowAds is recomputed for the newly shown window; a window outside the allowed groups
        // disables adverts until hiding.
        isShowAds = false;
        if (adsGroups.Contains(PopupGroup.DeckEditor) && m_activeWindow is UIDeckEditorEx)
        {
            isShowAds = true;
        }
        if (adsGroups.Contains(PopupGroup.Library) && m_activeWindow is UILibEditor)
        {
            isShowAds = true;
        }
        if (adsGroups.Contains(PopupGroup.Shop) && m_activeWindow is ShopScreen)
        {
            isShowAds = true;
        }
        if (adsGroups.Contains(PopupGroup.Achievements) && m_activeWindow is AchievementsWindow)
        {
            isShowAds = true;
        }
    }

	/// <summary>
	/// Hiding a window that is not the active one leaves both fields unchanged.
	/// </summary>
	public void OnWindowHiding(UIDialogBase window)
	{
		if (m_activeWindow == window)
		{
			m_activeWindow = null;
            isShowAds = adsGroups.Contains(PopupGroup.EmptyScreen);
        }
	}

    public bool IsShowAds()
    {
        return isShowAds;
    }
}
