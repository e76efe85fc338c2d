namespace GameAnalyticsSDK
{
    /// <summary>
    /// Two gender codes, Male 1 and Female 2, so a default zero value matches neither.
    /// </summary>
    public enum GAGender
    {
        Male = 1,
        Female = 2,
    }
}
