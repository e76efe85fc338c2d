/*
 * Rate prompt answers: Rate is 0, Later is 1 and Never is 2.
 */
namespace Utils.Rate
{
    public enum RateState
    {
        Rate,
        Later,
        Never,
    }
}
