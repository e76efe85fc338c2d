/*
 * UI elements whose visibility is controlled: the booster icon, the logon icon and the cards
 * panel.
 */
namespace UI
{
    public enum UIVisibilityElementType
    {
        BoosterIcon,
        LogonIcon,
        CardsPanel,
    }
}
