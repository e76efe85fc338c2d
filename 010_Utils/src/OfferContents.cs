/*
 * An offer payload that pairs a card id string with an integer skulls count.
 */
using System;

public struct OfferContents
{
    public String cardId;
    public Int32 skullsCount;
}
