/*
 * A target seeker contract: observers for targets acquired and lost, plus per-weapon-controller
 * queries whose controller index defaults to 0.
 */
using UnityEngine;

public interface ITargetSeeker
{
    Observer<ObvoNexGameObject, int> GetTargetAcquiredObserver();
    Observer<ObvoNexGameObject, int> GetTargetLostObserver();

    int GetWeaponControllersCount();
    ObvoNexGameObject GetTarget(int controllerIndex = 0);
    bool IsTargettingIntent(int controllerIndex = 0);
    bool HasTarget(int controllerIndex = 0, bool onlyIfLocked = true);
}

