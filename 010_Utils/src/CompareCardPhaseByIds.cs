/*
 * Comparers that order cards by ascending phase, one of them looking up descriptions by id first;
 * a negative result puts the first card earlier.
 */
using System.Collections;
using System.Collections.Generic;

public class CompareCardPhaseByIds : IComparer<string>
{
    public int Compare(string id1, string id2)
    {
        // Both ids must resolve to a description.
        CardDescription cardDescription1 = CardDescriptionsController.GetCardDescriptionById(id1);
        CardDescription cardDescription2 = CardDescriptionsController.GetCardDescriptionById(id2);

        return cardDescription1.phase - cardDescription2.phase;
    }
}

public class CompareCardPhaseByDescription : IComparer<CardDescription>
{
    public int Compare(CardDescription cardDescription1, CardDescription cardDescription2)
    {
        return cardDescription1.phase - cardDescription2.phase;
    }
}
