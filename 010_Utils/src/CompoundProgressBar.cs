/*
 * Shows a 0..1 progress value across several Image parts laid end to end, horizontally or
 * vertically. Init turns each part's width or height into a cumulative end fraction of the total.
 * Setting ProgressValue finds, by binary search, the part holding the value. Earlier parts are
 * filled fully, that part is partly filled and later parts are hidden.
 */
using UnityEngine;
using UnityEngine.UI;


public class CompoundProgressBar : MonoBehaviour 
{ 
	public enum ProgressType
	{
		Horizontal = 0,
		Vertical = 1
	}

	[Range(0f, 1f)]
	[SerializeField]
	private float m_progressValue;
	[SerializeField]
	private Image[] m_progressBarParts;
	[SerializeField]
	private ProgressType m_progressType;

	private float[] m_imageMaxValue;

	public float ProgressValue
	{
		get { return m_progressValue; }
		set
		{
			// Images are refreshed only when the value actually changes.
			if(m_progressValue != value)
			{
				m_progressValue = value;
				UpdateImageStates();
			}
		}
	}

	private float GetImageDimention(Image img)
	{
		RectTransform rectTrans = img.GetComponent<RectTransform>();
		if(m_progressType == ProgressType.Horizontal)
			return rectTrans.rect.width;
		else
			return rectTrans.rect.height;
	}

	void Awake()
	{
		if(m_imageMaxValue == null)
		{
			Init();
		}

		UpdateImageStates();
	}

	private void Init()
	{
		m_imageMaxValue = new float[m_progressBarParts.Length];
		float totalSize = 0;
		foreach(Image img in m_progressBarParts)
		{
			totalSize += GetImageDimention(img);
		}

		float total = 0;
		for (int i = 0; i < m_progressBarParts.Length; i++)
		{
			float dim = GetImageDimention(m_progressBarParts[i]);
			// Example: sizes 100, 50 and 50 give ends 0.5, 0.75 and 1.0.
			m_imageMaxValue[i] = (total + dim) / totalSize;
			total += dim;
		}
	}

	//0 - in range; <0 - below range; >0 - above range
	private int IsInRange(int index, float value)
	{
		if(m_imageMaxValue == null)
		{
			Init();
		}

		// A value at or above this part's end lies further on, except for the last part, which
		// takes the rest.
		if (value >= m_imageMaxValue[index])
		{
			//last element
			if(index == m_imageMaxValue.Length - 1)
			{
				return 0;
			}

			return 1;
		}
		else if(index == 0)//first
		{
			// Part 0 has no lower bound, so any value below its end falls inside it.
			return 0;
		}
		else if(value >= m_imageMaxValue[index - 1])
		{
			return 0;
		}

		return -1;
		
	}

	private void UpdateImageStates()
	{
		if(m_imageMaxValue == null)
		{
			Init();
		}

		if(m_imageMaxValue.Length == 0)
		{
			Debug.LogError("Progress bar \"" + gameObject.name + "\" images not set!");
			return;
		}

		//zero
		if(m_progressValue <= 0f)
		{
			foreach(Image img in m_progressBarParts)
			{
				img.gameObject.SetActive(false);
			}
			return;
		}

		//final
		if(m_progressValue >= 1f)
		{
			foreach(Image img in m_progressBarParts)
			{
				img.gameObject.SetActive(true);
				img.fillAmount = 1f;
			}
			return;
		}
		

		int start = 0;
		int end = m_imageMaxValue.Length;
		int searchedIndex = -1;
		// Values outside (0, 1) have returned already, so the search narrows to the part holding
		// the value.
		while (true)
		{
			int imageIndex = start + (end - start) / 2;
			int s = IsInRange(imageIndex, m_progressValue);
			if(s < 0)
			{
				end = imageIndex;
			}
			else if(s == 0)
			{
				searchedIndex = imageIndex;
				break;
			}
			else
			{
				//image range too litle
				start = imageIndex + 1;
			}
		}

		for(int i = 0; i < m_progressBarParts.Length; i++)
		{
			if(i < searchedIndex)
			{
				m_progressBarParts[i].gameObject.SetActive(true);
				m_progressBarParts[i].fillAmount = 1;
			}
			else if(i == searchedIndex)
			{
				m_progressBarParts[i].gameObject.SetActive(true);

				float prev = 0f;
				if(i > 0)
					prev = m_imageMaxValue[i-1];

				// Example with ends 0.5, 0.75 and 1.0 and a value of 0.6: the search picks part 1,
				// k = (0.6 - 0.5) / 0.25 = 0.4, part 0 is full and part 2 is hidden.
				float k = (m_progressValue - prev) / (m_imageMaxValue[i] - prev);

				m_progressBarParts[i].fillAmount = k;
			}
			else
			{
				m_progressBarParts[i].gameObject.SetActive(false);
			}
		}


	}
}
