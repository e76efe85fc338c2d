/*
 * Audio enums: events that trigger sounds, modes for choosing among sub-items (random, sequence,
 * simultaneous), and whether a sub-item is a clip or an item.
 */
using System;
using UnityEngine;

public enum AudioEvent
{
    EventIdle,
    EventShot,
    EventDeath,
    EventActivation,
    EventDeactivation,
    EventBornUnit,
    EventClick,
    EventMove
}

public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst,
    RandomNotSameTwiceOddsEvens
}

public enum AudioSubItemType
{
    Clip,
    Item
}
