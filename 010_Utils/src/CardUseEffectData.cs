/*
 * Reasons a card cannot be used, and the single card-use effect.
 */
using UnityEngine;

public enum CardUnavaliableReson
{
    NotEnoughMoney,
    IncorrectPhase,
    BlockedUseCard
}

public enum CardUseEffect
{
    CardMoney,
}
