using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A bag of amounts per internal currency; a missing currency reads as 0.
/// </summary>
public class Pay 
{
	#region Private Fields

	Dictionary<Money.InternalType, int> myPay;

	#endregion

	#region Public Methods

	public Pay()
	{
		myPay = new Dictionary<Money.InternalType, int>();
	}
	
	public Pay(Pay _pay)
	{
		// Copies the dictionary, so later changes to either Pay do not affect the other.
		myPay = new Dictionary<Money.InternalType, int>(_pay.myPay);
	}

	public Pay(DictionaryOfMoneyAndInt da)
	{
		myPay = new Dictionary<Money.InternalType, int>();
		foreach(var item in da)
			myPay[item.Key] = item.Value;
	}
	
	public Pay(Dictionary<Money.InternalType, int> dictMoney)
	{
		myPay = new Dictionary<Money.InternalType, int>(dictMoney);
	}


	public void Add(Money.InternalType moneyType, int count)
	{
		if(myPay.ContainsKey(moneyType))
		{
			// A negative count subtracts; the entry stays even at zero.
			myPay[moneyType] += count;
		}
		else
		{
			myPay.Add(moneyType, count);
		}
	}

	//множит все свойства объекта на множитель
	public void Multiply(int multiplier)
	{
		var array = Enum.GetValues(typeof(Money.InternalType));
		
		foreach(Money.InternalType moneyType in array)
		{
			if(myPay.ContainsKey(moneyType))
			{
				myPay[moneyType] = myPay[moneyType] * multiplier;
			}
		}
	}

	//инвертирует цены, отрицательные становятся положительными и наоборот
	public void Invert()
	{
		// Keys are copied first because assigning while enumerating the live key collection would
		// throw.
		foreach (var key in myPay.Keys.ToList())
			myPay[key] = -myPay[key];
	}


	/// <summary>
	/// Every currency is checked against the bill; one shortfall fails the whole check.
	/// </summary>
	public bool IsCanPay(Pay bill)
	{
		bool result = true;
		
		var array = Enum.GetValues(typeof(Money.InternalType));
		
		foreach(Money.InternalType moneyType in array)
		{
			if(!IsCanPay(moneyType, bill.GetCurrencyValue(moneyType)))
				result = false;
		}

		return result;
	}

	public bool IsCanPay(Money.InternalType moneyType, int value)
	{
		bool result = true;

		// Zero or negative bill amounts always pass, because they pay the holder rather than cost
		// it.
		if(value > 0)// принятие платежа с положительным балансом
		{
			if(myPay.ContainsKey(moneyType))
			{
				if(myPay[moneyType] < value)//недостаточно цены
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
		}
		return result;
	}

	public int GetCurrencyValue(Money.InternalType moneyType)
	{
		int result = 0;
		if(myPay.ContainsKey(moneyType))
		{
			result = myPay[moneyType];
		}
		return result;
	}

	/// <summary>
	/// Determines whether this instance has all positive balance.
	/// It is useful to check that user is receiving money, not paying by this bill
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance has all positive balance; otherwise, <c>false</c>.
	/// </returns>
	public bool IsPositiveBalance()
	{
		bool result = true;
		foreach (var item in myPay)
			if (item.Value < 0)
				result = false;
		return result;
	}

	public int GetCurrencyCount()
	{
		return myPay.Count;
	}

	#endregion
}
