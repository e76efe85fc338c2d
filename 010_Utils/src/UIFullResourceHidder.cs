/*
 * Hides ControlledObject while the chosen currency is at its maximum and shows it otherwise. It
 * re-checks on each profile money change and once in Start.
 */
using System;
using UnityEngine;

public class UIFullResourceHidder : MonoBehaviour
{
	[SerializeField]
	private Money.InternalType moneyType;

	[SerializeField]
	private GameObject ControlledObject;

	private HCPlayerProfileMoney moneyProfile;

	private void Start()
	{
		this.moneyProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
		this.moneyProfile.ChangeComponentData.Subscribe(new WeakDelegate._Delegate(this.OnMoneyChanged));
		this.OnMoneyChanged();
	}

	private void OnDestroy()
	{
		if (this.moneyProfile != null)
		{
			this.moneyProfile.ChangeComponentData.UnSubscribe(new WeakDelegate._Delegate(this.OnMoneyChanged));
		}
	}

	private void OnMoneyChanged()
	{
		if (this.moneyProfile != null && this.ControlledObject != null)
		{
			int maxValue = this.moneyProfile.GetMaxValue(this.moneyType);
			// A maximum of zero leaves the object as it is. Otherwise a balance of 5 of 5 hides it
			// and 3 of 5 shows it.
			if (maxValue != 0)
			{
				int money = this.moneyProfile.GetMoney(this.moneyType);
				bool flag = money != maxValue;
				if (this.ControlledObject.activeSelf != flag)
				{
					this.ControlledObject.SetActive(flag);
				}
			}
		}
	}
}
