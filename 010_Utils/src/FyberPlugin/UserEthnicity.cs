namespace FyberPlugin
{
    /// <summary>
    /// Ethnicity categories with lowercase names, numbered from asian 0 through other 8.
    /// </summary>
    public enum UserEthnicity
    {
        asian,
        black,		
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other,
    };
}
