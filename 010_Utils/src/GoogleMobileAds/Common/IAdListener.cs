namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Ad listener interface.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// OnAdLoaded implementation.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// OnAdFailedToLoad implementation.
        /// </summary>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// OnAdOpened implementation.
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// OnAdClosing implementation.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// OnAdClosed implementation.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// OnAdLeftApplication implementation.
        /// </summary>
        void FireAdLeftApplication();
    }
}
