/*
 * Tracks the player's balance per currency together with a per-currency cap, and saves both as
 * money nodes with currency, value and maxValue. Outside loading, balances change through
 * ChangeMoney, which applies floor and cap checks in safe mode, raises the change event and
 * reports balance analytics and achievements. Time-event callbacks subscribed in Init add energy
 * and ladder attempts as their timers accumulate. Reset and LoadNet rebuild the default caps and
 * then apply the start money or the saved values.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class HCPlayerProfileMoney : HCPlayerProfileBase
{    
    Dictionary<Money.InternalType, int> myMoney;
	/// <summary>
	/// Cap per currency; RecheckExtremums treats a cap of 0 as no upper limit.
	/// </summary>
	Dictionary<Money.InternalType, int> maxValues;

    public HCPlayerProfileMoney(HCPlayerProfile pp)
    {
        myMoney = new Dictionary<Money.InternalType,int>();
		maxValues = new Dictionary<Money.InternalType,int>();
    }

	public override void Init()
	{
		base.Init();
		
		InitDefaultMaxValues();

		HCPlayerProfileTimeEvents pte = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
		if (pte != null)
		{
			// Each callback checks the event id again, so each handler reacts only to its own
			// timer.
			pte.SubscribeTimeEvent("energy", OnAddEnergy);
			pte.SubscribeTimeEvent("ledder_attempt", OnLadderAttempt);
		}
	}

	public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
	{
		// Reset refills the defaults and start money, but the maps are then cleared so only saved
		// values remain; default caps are restored for any currency the save has no cap for.
		Reset();
		myMoney.Clear();
		maxValues.Clear();

		HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
		if (parser != null)
		{
            parser.EnumirateNodes("money", MoneyReader, null, null);
		}

		// The loaded caps are set aside, the defaults are rebuilt, and the loaded caps are laid
		// over them: a saved Energy cap of 250 replaces 200, while currencies the save lacks keep
		// their defaults.
		Dictionary<Money.InternalType, int> loadedMaxValues = maxValues;
		maxValues = new Dictionary<Money.InternalType,int>();
		InitDefaultMaxValues();
		foreach (var kvp in loadedMaxValues)
		{
			maxValues[kvp.Key] = kvp.Value;
		}
	}

	private void InitDefaultMaxValues()
	{
		maxValues.Add(Money.InternalType.Energy, 200);
		maxValues.Add(Money.InternalType.Credits, 0);
		maxValues.Add(Money.InternalType.Skulls, 0);
		maxValues.Add(Money.InternalType.LedderAttempt, 10);
	}

	public override void StoreNet(XmlDocument doc, XmlElement root, int version)
	{
		HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
		if (parser != null)
		{
			// Only currencies that hold a balance are written, in enum order.
			foreach (Money.InternalType eType in Enum.GetValues(typeof(Money.InternalType)))
			{
				if (myMoney.ContainsKey(eType))
				{
					object node = parser.CreateNode("money", null);
					if (node != null)
					{
						parser.SetValue(node, "currency", eType.ToString());
						parser.SetValue(node, "value", myMoney[eType].ToString());
						parser.SetValue(node, "maxValue", maxValues[eType].ToString());
					}
				}
			}
		}
	}

	public int GetMaxValue(Money.InternalType moneyType)
	{
		int count = 0;
		if (maxValues.ContainsKey(moneyType))
		{
			count = maxValues[moneyType];
		}
		return count;
	}

	public void IncreaseMaxValue(Money.InternalType moneyType, int count)
	{
		if (maxValues.ContainsKey(moneyType))
		{
			maxValues[moneyType] += count;
		}
	}

	public void SetMaxValue(Money.InternalType moneyType, int value)
	{
		if (maxValues.ContainsKey(moneyType))
		{
			maxValues[moneyType] = value;
		}
	}

	public int GetMoney(Money.InternalType moneyType)
	{
		int count = 0;
		if (myMoney.ContainsKey(moneyType))
        {
            count = myMoney[moneyType];
        }
		return count;
	}
	
	public bool IsCanPay(Money.InternalType moneyType, int count)
	{
		bool result = false;
		
		if (myMoney.ContainsKey(moneyType) && myMoney[moneyType] >= count)
		{
			result = true;
		}
		
		return result;
	}
	
	public void ChangeMoney(Pay pay)
	{
		if (pay.IsPositiveBalance())
		{
			foreach (Money.InternalType eType in System.Enum.GetValues(typeof(Money.InternalType)))
			{
				int count = pay.GetCurrencyValue(eType);

				ChangeMoney(eType, count, false, false);
			}
			
			ChangeComponentData.RaiseEvent();
		}
	}
	
	int RecheckExtremums(Money.InternalType moneyType, int old_value, int new_value)
	{
		int result = new_value;
		
		if (new_value < 0)
		{
			new_value = 0;
		}

		if (maxValues.ContainsKey(moneyType))
		{
			int max_val = maxValues[moneyType];

			// Worked case: Energy at 190 with cap 200, plus 30, gives 220, which is returned as
			// 200; Credits with cap 0 are never capped.
			if (max_val != 0 && result > max_val)
			{
				result = max_val;
			}
		}

		return result;
	}
	
	public bool ChangeMoney(Money.InternalType moneyType, int count, bool safe = true, bool notify = true, bool sendAnalytics = true, bool sendAchievements = true)
	{
		bool result = true;
        
        int prevMoneyCount = GetMoney(moneyType);

		if (myMoney.ContainsKey(moneyType))
		{
			// Safe mode refuses a change that would end below zero: with 5 held, -7 returns false
			// and leaves the balance at 5. Only accepted results go through the cap check.
			if (safe)
			{
				int newCount = myMoney[moneyType] + count;
				if (newCount >= 0)
				{
					myMoney[moneyType] = RecheckExtremums(moneyType, myMoney[moneyType], newCount);
					if (notify)
						ChangeComponentData.RaiseEvent();
				}
				else
				{
					result = false;
				}
			}
			else
			{
				// Unsafe mode adds the raw amount with no floor or cap, so the balance can go
				// negative or past the cap.
				myMoney[moneyType] += count;
				if (notify)
					ChangeComponentData.RaiseEvent();
			}
		}
		else
		{
			// A currency not yet held is added with the raw count, skipping the cap check; safe
			// mode refuses only a negative first amount.
			if ((safe && count >= 0) || !safe)
			{
				myMoney.Add(moneyType, count);
				if (notify)
					ChangeComponentData.RaiseEvent();
			}
			else
			{
				result = false;
			}
		}

		if (result && sendAnalytics && AnalyticsManager.Instance)
		{
			switch (moneyType)
			{
				case Money.InternalType.Credits:

					if (sendAnalytics && AnalyticsManager.Instance)
					{
						SoftCurrencyReserveAnalyticsEvent analyticsEvent = AnalyticsManager.Instance.GetEvent<SoftCurrencyReserveAnalyticsEvent>();

						analyticsEvent.SetValueAndActivate(GetMoney(moneyType));
					}
				
					if (sendAchievements && count != 0 && SingletonMonoBehaviour<AchievementManager>.Instance)
					{
						SingletonMonoBehaviour<AchievementManager>.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchMoneyChanged, GetMoney(moneyType));
					}

					break;


				case Money.InternalType.Skulls:

					if (sendAnalytics && AnalyticsManager.Instance)
					{
						HardCurrencyReserveAnalyticsEvent analyticsEvent = AnalyticsManager.Instance.GetEvent<HardCurrencyReserveAnalyticsEvent>();

						analyticsEvent.SetValueAndActivate(GetMoney(moneyType));
					}

					if (sendAchievements && count != 0 && SingletonMonoBehaviour<AchievementManager>.Instance)
					{
						SingletonMonoBehaviour<AchievementManager>.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchGoldenMoneyChanged, GetMoney(moneyType));
					}

					break;

				case Money.InternalType.Energy:

					// Energy reports only when this call took the balance from non-zero to zero.
					if (sendAnalytics && AnalyticsManager.Instance && GetMoney(moneyType) == 0 && prevMoneyCount != 0)
					{
						EnergyWastedAnalyticsEvent analyticsEvent = AnalyticsManager.Instance.GetEvent<EnergyWastedAnalyticsEvent>();
						analyticsEvent.Activate();
					}

					break;
			}
		}
		
		return result;
	}

    void MoneyReader(HCXMLParser sender, object xml_node, object user_data)
    {
		int value = 0;
		string strType = string.Empty;
		
        if (sender.GetValue(xml_node, "currency", ref strType)
            && sender.GetValue(xml_node, "value", ref value))
		{
			foreach (Money.InternalType eType in Enum.GetValues(typeof(Money.InternalType)))
			{
				// The currency is matched by enum name; an unknown name is skipped, and its
				// maxValue does not reach the caps either.
				if (strType == eType.ToString())
				{
					myMoney.Add(eType, value);
				}
			}
		}

		int maxValue = 0;
		if (sender.GetValue(xml_node, "maxValue", ref maxValue))
		{
			foreach (Money.InternalType eType in Enum.GetValues(typeof(Money.InternalType)))
			{
				if (strType == eType.ToString())
				{
					int res = 0;
					
					// When a cap for this currency is already present, the larger of the two is
					// kept.
					if (maxValues.TryGetValue(eType, out res))
					{
						if (maxValue > res)
						{
							maxValues[eType] = maxValue;
						}
					}
					else
					{
						maxValues.Add(eType, maxValue);
					}
				}
			}
		}
	}

	public void OnAddEnergy(string timeEventId)
	{
		if (timeEventId == "energy")
		{
			HCPlayerProfileTimeEvents pte = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
			
			if (pte != null)
			{
				int count = pte.GetReachCount("energy");
				if (count > 0)
				{
					// The accumulated count is reset before the safe add, so energy above the cap
					// is dropped rather than held for later.
					pte.ResetReach("energy");
					ChangeMoney(Money.InternalType.Energy, count);
				}
			}
		}
	}

	public void OnLadderAttempt(string timeEventId)
	{
		if (timeEventId == "ledder_attempt")
		{
			HCPlayerProfileTimeEvents pte = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();

			if (pte != null)
			{
				int count = pte.GetReachCount("ledder_attempt");
				if (count > 0)
				{
					pte.ResetReach("ledder_attempt");
					ChangeMoney(Money.InternalType.LedderAttempt, count);
				}
			}
		}
	}

    public override void Reset()
    {
		myMoney.Clear();
		maxValues.Clear();

		InitDefaultMaxValues();

        // Start money is applied in safe mode with analytics off, so the default caps just rebuilt
        // already limit it, and the change event fires for each currency.
        foreach (var kvp in ApplicationSettings.startMoney)
        {
			ChangeMoney(kvp.Key, kvp.Value, true, true, false);
        }
    }
}
