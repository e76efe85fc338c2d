/*
 * Keeps a label text ID that may be set before or after Start. The setter pushes it to the
 * localized text once that text is found, and Start finds the text and applies any stored ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWaitScreen : MonoBehaviour
{
	[SerializeField]
	GameObject m_labelObject;

    private TextUtils.TextLocalization m_myLabel;

	string label = string.Empty;
	public string Label 
	{
		set
		{
			label = value;
			if(m_myLabel != null)
			{
				m_myLabel.TextID = label;
			}
        }get
		{
			return label;
		}
	}

	void Start()
	{
		if( m_labelObject )
			m_myLabel = m_labelObject.GetComponent<TextUtils.TextLocalization>();
		if( m_myLabel != null )
			m_myLabel.TextID = label;
	}
}
