/*
 * Tutorial-named subclass of AIActivatorAggregator that adds no members of its own.
 */
using UnityEngine;

public class TActivatorAggregator : AIActivatorAggregator
{
}
