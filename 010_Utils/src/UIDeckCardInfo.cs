/*
 * Holds one flag, IsInDeck, which other code sets and reads. The component itself never acts on
 * it, since Start and Update are empty.
 */
using UnityEngine;

public class UIDeckCardInfo : MonoBehaviour 
{
    #region member variables
    private bool				m_isInDeck;
    #endregion

    #region unity methods Start(), Update() and other stuff
    // Use this for initialization
    void Start () 
    {
		
    }
	
    // Update is called once per frame
    void Update () 
    {
	
    }
    #endregion

    #region public methods and properties
    public bool IsInDeck
    {
        get 
        { 
            return m_isInDeck; 
        }

        set 
        { 
            m_isInDeck = value; 
        }
    }
    #endregion
}
