/*
 * Friendship state, with implicit values running from None = 0 through Friend = 3.
 */
namespace Network.Data.Social
{
    public enum FriendshipStatus
    {
        None, Invited, Inviter, Friend
    }
}
