/*
 * Shows one currency icon and an amount. SetMoney activates only the icon that matches the type
 * and writes the count as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrency : MonoBehaviour
{
	public GameObject SkullCurrency;

	public GameObject CreditCurrency;

	public GameObject EnergyCurrency;

	public Text TextField;

	private void Start()
	{
	}

	public void SetMoney(Money.InternalType internalType, int count)
	{
		// A type outside these three cases leaves the icons as they were, though the text is still
		// updated.
		switch (internalType)
		{
		case Money.InternalType.Credits:
			SkullCurrency.SetActive(false);
			CreditCurrency.SetActive(true);
			EnergyCurrency.SetActive(false);
			break;
		case Money.InternalType.Energy:
			SkullCurrency.SetActive(false);
			CreditCurrency.SetActive(false);
			EnergyCurrency.SetActive(true);
			break;
		case Money.InternalType.Skulls:
			SkullCurrency.SetActive(true);
			CreditCurrency.SetActive(false);
			EnergyCurrency.SetActive(false);
			break;
		}
		TextField.text = count.ToString();
	}
}
