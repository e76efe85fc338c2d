namespace ChartboostSDK
{
    /// <summary>
    /// Status bar behaviors: Ignore is 0, RespectButtons is 1 and Respect is 2.
    /// </summary>
    public enum CBStatusBarBehavior
    {
        Ignore = 0,
        RespectButtons,
        Respect
    }
}
