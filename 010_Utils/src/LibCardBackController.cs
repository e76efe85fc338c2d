/*
 * Shows a card back with a count, one of three frames, and a glow that can be toggled. Setting
 * CardsCount writes the number and chooses the frame. Awake hides the glow and applies the stored
 * state, which defaults to Unavailable as the enum's first value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LibCardBackController : MonoBehaviour
{
    public enum CardFrameState
    {
        Unavailable,
        Available,
        NoneLeft
    }

    private CardFrameState m_cardFrameState;

    [SerializeField]
	private Text m_cardsCountText;
	[SerializeField]
	private GameObject m_glowFrame;
    [SerializeField]
    private GameObject m_unavailableFrame;
    [SerializeField]
    private GameObject m_availableFrame;
    [SerializeField]
    private GameObject m_noneLeftFrame;


    void Awake()
	{
		m_glowFrame.SetActive(false);
        SwitchFrame(m_cardFrameState);
	}

	public bool IsGlowing
	{
		get { return m_glowFrame.active; }
		set {
			m_glowFrame.SetActive( value ); 

		}
	}

    /// <summary>
    /// Turns all three frames off, then turns on the one for state, so exactly one frame shows.
    /// </summary>
    private void SwitchFrame(CardFrameState state)
    {
        m_unavailableFrame.SetActive(false);
        m_availableFrame.SetActive(false);
        m_noneLeftFrame.SetActive(false);

        switch (state)
        {
            case CardFrameState.Unavailable:
                m_unavailableFrame.SetActive(true);
                break;
            case CardFrameState.Available:
                m_availableFrame.SetActive(true);
                break;
            case CardFrameState.NoneLeft:
                m_noneLeftFrame.SetActive(true);
                break;
        }
    }

    public CardFrameState FrameState
    {
        get { return m_cardFrameState; }
        set
        {
            // Skips redundant switching. Awake calls SwitchFrame directly, so the initial state is
            // still shown.
            if (m_cardFrameState == value)
                return;

            m_cardFrameState = value;

            SwitchFrame(m_cardFrameState);
        }
    }
	
	/// <summary>
	/// Write-only. Negative values show the Unavailable frame, zero shows NoneLeft, and positive
	/// values show Available. For example, -1 displays "-1" with the unavailable frame.
	/// </summary>
	public int CardsCount
	{
		set 
        { 
            m_cardsCountText.text = value.ToString();

            if(value < 0)
                FrameState = CardFrameState.Unavailable;
            else if(value == 0)
                FrameState = CardFrameState.NoneLeft;
            else
                FrameState = CardFrameState.Available;
        }
	}

}
