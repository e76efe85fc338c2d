/*
 * Declares a campaign-specific kind of LevelSequenceDescriptor that adds nothing to what it
 * inherits.
 */
using UnityEngine;

public class CampaignSequenceDescriptor : LevelSequenceDescriptor
{
}
