/*
 * Writes a currency value from the player profile into the Text on this object, refreshing on each
 * profile money change and once in Start. GetMoney returns the maximum, a current/maximum pair or
 * the current amount, in that order of precedence. HOMMstyle shortens large amounts to thousands.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIResourceTextUpdater : MonoBehaviour
{
	[SerializeField]
	private Money.InternalType m_moneyType;

	[SerializeField]
	private bool m_maxValue;

	[SerializeField]
	private bool m_curMaxValue;

	[SerializeField]
	private bool HOMMstyle;

	private Text m_text;

	private HCPlayerProfileMoney m_moneyProfile;

	private void Start()
	{
		this.m_text = base.gameObject.GetComponent<Text>();
		this.m_moneyProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
		this.m_moneyProfile.ChangeComponentData.Subscribe(new WeakDelegate._Delegate(this.OnMoneyChanged));
		this.OnMoneyChanged();
	}

	private string GetMoney()
	{
		if (this.m_maxValue)
		{
			return this.m_moneyProfile.GetMaxValue(this.m_moneyType).ToString();
		}
		if (this.m_curMaxValue)
		{
			return this.m_moneyProfile.GetMoney(this.m_moneyType).ToString() + "/" + this.m_moneyProfile.GetMaxValue(this.m_moneyType).ToString();
		}
		return this.m_moneyProfile.GetMoney(this.m_moneyType).ToString();
	}

	private void OnMoneyChanged()
	{
		if (this.HOMMstyle)
		{
			string money = this.GetMoney();
			int amount = int.Parse(money);
			// Amounts from 1000 to 99999 keep one optional decimal, so 12345 shows 12.3K and 5000
			// shows 5K.
			if (amount > 999 && amount < 100000)
			{
				float thousands = (float)amount / 1000f;
				this.m_text.text = string.Format("{0:0.#}K", thousands);
				return;
			}
			// From 100000 up, the thousands are rounded to a whole number: 250600 shows 251K.
			if (amount > 99999)
			{
				float thousands = (float)amount / 1000f;
				this.m_text.text = string.Format("{0:0}K", thousands);
				return;
			}
		}
		// Amounts of 999 or less, and every call without HOMMstyle, show the plain GetMoney text.
		this.m_text.text = this.GetMoney();
	}

	private void OnDestroy()
	{
		if (this.m_moneyProfile != null)
		{
			this.m_moneyProfile.ChangeComponentData.UnSubscribe(new WeakDelegate._Delegate(this.OnMoneyChanged));
		}
	}
}
