/*
 * Mate state, with implicit values running from None = 0 through Locked = 4.
 */
namespace Network.Data.Social
{
    public enum MateStatus
    {
        None, Invited, Inviter, Mate, Locked
    }
}
