namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies where in the screen the banner will be positioned.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Bottom of the screen.
        /// </summary>
        Bottom,
    }

    /// <summary>
    /// Specifies the gender of the user.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Gender unknown or unspecified.
        /// </summary>
        Unknown,

        /// <summary>
        /// Gender male.
        /// </summary>
        Male,

        /// <summary>
        /// Gender female.
        /// </summary>
        Female,
    }
}
