/*
 * Supplies a purchase item count and whether that count is visible.
 */
using System;

public interface IPurchaseItemsCountProvider
{
    Int32 GetCount();
    Boolean IsCountVisible();
}
