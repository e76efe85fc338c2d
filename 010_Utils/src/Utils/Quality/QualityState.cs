/*
 * Quality tiers from lowest to highest, VeryLow 0 through High 3.
 */
namespace Utils.Quality
{
    public enum QualityState
    {
        VeryLow,
        Low,
        Med,
        High,
    }
}
