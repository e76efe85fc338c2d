/*
 * Counts positive changes to one attribute on the local player's living units, summed over
 * battles. Battle begin subscribes OnModificatorChanged to the local player's modificator
 * observer, and battle end unsubscribes it.
 */
using UnityEngine;

public class UnitEffectsCollectAchievement : BaseCollectAchievement
{
    [SerializeField]
    private AttrType atrToTack;
    [SerializeField]
    private UnitType unitTypeToCollect;
    [SerializeField]
    private bool anyUnit;
    [SerializeField]
    private bool positive = true;

    public override void Init(AchievementManager mngr)
    {
        base.Init(mngr);

        if (!isComplete)
        {
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleBegin, onBattleBegin);
            mngr.Subscribe(AchievementManager.AchievementEvent.AchBattleEnd, onBattleEnd);
        }
    }

    void OnModificatorChanged(ObvoNexGameObject sgo, ParamModificator.HCModDesc desc)
    {
        if (!isComplete)
        {
            Unit unit = sgo as Unit;
            if (unit != null)
            {
                // A change counts only when it targets atrToTack, its value is above 0, and the
                // unit is still alive. A value of 0 or below is ignored. With anyUnit set, six
                // unit types qualify, and otherwise only unitTypeToCollect does.
                if (anyUnit &&
                    (unit.UnitType == UnitType.Artillery ||
                     unit.UnitType == UnitType.Atanka ||
                     unit.UnitType == UnitType.BuggyAa ||
                     unit.UnitType == UnitType.ExtraTank ||
                     unit.UnitType == UnitType.HeavyTank ||
                     unit.UnitType == UnitType.MissileLauncher) &&
                    desc.atype == atrToTack && desc.value > 0.0f && unit.IsAlive())
                {
                    ++currentAmount;
                }
                else if (unit.UnitType == unitTypeToCollect && desc.atype == atrToTack && desc.value > 0.0f && unit.IsAlive())
                {
                    ++currentAmount;
                }
            }
            
            // Completion is checked on every modificator change, including changes that added no
            // progress.
            if (currentAmount >= amountToCollect)
            {
                isComplete = true;
                OnComplete();
            }
        }
    }

    void onBattleBegin(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            // Only the local player's units are observed, so changes on other players' units are
            // never seen.
            Player player = control.GetLocalPlayer();
            if (player != null)
            {
                player.UnitModificatorChangedObserver.Subscribe(OnModificatorChanged);
            }
        }
    }

    void onBattleEnd(AchievementManager.AchievementEvent e, object[] p)
    {
        PlayersController control = BattleControllers.GetPlayersController();

        if (control != null)
        {
            Player player = control.GetLocalPlayer();
            if (player != null)
            {
                player.UnitModificatorChangedObserver.UnSubscribe(OnModificatorChanged);
            }
        }
    }
}
