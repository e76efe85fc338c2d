/*
 * Shows a countdown for the "ledder_attempt" timer as two two-digit fields with a blinking
 * separator, but only while the chosen money type is below its maximum. At the maximum the timer
 * is switched off, 00:00 is shown and the timer rect is hidden. When the amount drops below the
 * maximum again, the timer is reset so the countdown starts over.
 */
using UnityEngine;
using UnityEngine.UI;

public class LedderAttemptsCounter : MonoBehaviour
{
    [SerializeField]
    private GameObject TimeSeparator;
    [SerializeField]
    private Text TimeFirstDigits, TimeSecondDigits;

    private HCPlayerProfileMoney m_moneyProfile;
    [SerializeField]
    private Money.InternalType m_moneyType;

    [SerializeField]
    private RectTransform timerRect;

    /// <summary>
    /// Set while the money is at its maximum. Because the flag is cleared on leaving that state,
    /// the timer reset runs only once per drop below the maximum.
    /// </summary>
    private bool timerOff = false;
    void Start()
    {
        m_moneyProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
    }

    private void SetTimeFormattedString(System.TimeSpan ts)
    {
        if (ts.TotalMilliseconds > 0)
        {
            // One hour or more shows hours and minutes; less shows minutes and seconds. For
            // example, 1:05:30 shows 01 and 05, while 0:04:07 shows 04 and 07.
            if (ts.Hours > 0 || ts.Days > 0)
            {
                TimeFirstDigits.text = ts.Hours.ToString("00");
                TimeSecondDigits.text = ts.Minutes.ToString("00");
            }
            else
            {
                TimeFirstDigits.text = ts.Minutes.ToString("00");
                TimeSecondDigits.text = ts.Seconds.ToString("00");
            }


            // The separator is lit only in the second half of each second, which makes it blink.
            if (ts.Milliseconds > 500)
            {
                TimeSeparator.SetActive(true);
            }
            else
            {
                TimeSeparator.SetActive(false);
            }
        }
        else if (ts.Milliseconds < -500)
        {
            TimeSeparator.SetActive(true);
            TimeFirstDigits.text = "00";
            TimeSecondDigits.text = "00";
        }
        else
        {
            TimeSeparator.SetActive(false);
            TimeFirstDigits.text = string.Empty;
            TimeSecondDigits.text = string.Empty;
        }
    }
	// Update is called once per frame
	private void Update ()
    {
        if (HCPlayerProfile.Instance)
        {
            HCPlayerProfileTimeEvents timeEvents = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
            if (timeEvents != null)
            {
                System.TimeSpan timeToRefresh = timeEvents.GetTimeLeft("ledder_attempt");
                if (m_moneyProfile.GetMaxValue(m_moneyType) == m_moneyProfile.GetMoney(m_moneyType))
                {
                    timerOff = true;
                    TimeSeparator.SetActive(true);
                    TimeFirstDigits.text = "00";
                    TimeSecondDigits.text = "00";
                    timerRect.gameObject.SetActive(false);
                }
                else
                {
                    if (timerOff)
                    {
                        timerOff = false;
                        timeEvents.ResetTimer("ledder_attempt");
                        timeToRefresh = timeEvents.GetTimeLeft("ledder_attempt");
                        timerRect.gameObject.SetActive(true);
                    }
                }
                if (!timerOff)
                {
                    SetTimeFormattedString(timeToRefresh);
                }
            }
        }
	}

}
