using System.Linq;

namespace ChartboostSDK
{
    // CBError messages from IOS sdk https://answers.chartboost.com/en-us/child_article/ios_v6_3#error-code-reference
    // CBError messages from Android sdk https://answers.chartboost.com/en-us/child_article/android_sdk_v6_3
    public enum CBClickError
    {        
        /// <summary>
        /// Members number 0 to 3 in declaration order.
        /// </summary>
        UriInvalid,
        UriUnrecognized,
        AgeGateFailure,
        Internal
    }
}
