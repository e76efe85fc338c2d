/*
 * Completes once when a social-login event reports a successful login to the configured network
 * type.
 */
using UnityEngine;

public class LoginToSocialAchievement : BaseAchievement
{
    [SerializeField]
    private SocialNetwork.Type netType;

    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchSocialLogin, onEvent);
        }
    }

    public override void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
        // Events with fewer than two arguments are ignored. The first argument is read as the
        // network type and the second as the login result.
        if (p.Length > 1 && !isComplete)
        {
            // The first argument must be a boxed int before it is converted to the enum. Any other
            // boxed type fails the unboxing cast.
            SocialNetwork.Type type = (SocialNetwork.Type)(int)p[0];
            bool loggedIn = (bool)p[1];

            if (loggedIn && type == netType)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }
}
