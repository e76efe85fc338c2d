/*
 * Base for the price component attached to a Product. Subclasses report the money type, price
 * text, SKU and sale flag, and perform payment through MakePayment with a completion delegate.
 * StoreToRemoteConfiguration wraps each subclass's StoreValuesToRemoteConfiguration between the
 * begin and end calls, so subclasses write only their own keys.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent( typeof( Product ) )]
public abstract class PriceDescriptorBase : MonoBehaviour, IRemoteConfigurationSeriazable
{
    public abstract Money.Type GetMoneyType();
    public abstract string GetPriceString();
    public abstract bool IsSale();
    public abstract string GetSKU();
    public abstract int GetExternalIndex();
    public abstract string GetCurrency();
    public abstract void SetCurrency(string _Currency);
    public abstract void SetPriceF(double value);
    public abstract double GetPriceF();
    public abstract void SetPriceString(string value);
    public abstract void UpdateDescriptorData();
    public abstract void MakePayment(TransactionManager.OnTransactionFinishedDelegate del);
    protected abstract void StoreValuesToRemoteConfiguration();

    public abstract void ReadFromRemoteConfiguration();
    
    public Product GetProduct()
	{
		return GetComponent<Product>();
	}

	protected string CleanUpPriceString( string priceString)
	{
		DebugExtension.Log( "Shop Price String Before Clean Up: " + priceString );

        // Splits on every character outside Latin and Cyrillic letters, digits, whitespace, '.',
        // ',' and a few currency signs, and drops those characters. For example, "US$ 4.99*"
        // yields the single piece "US$ 4.99".
        string[] cleanUpTokens = Regex.Split(priceString, @"[^0-9a-zA-Zа-яА-Я\s\.\,\$\€\£\₴$]").Where(s => !string.IsNullOrEmpty(s)).ToArray();

		string result = string.Empty;
        string previousToken = string.Empty;
        foreach (string s in cleanUpTokens)
        {
            string currentToken = s.Trim();

            if(!string.IsNullOrEmpty(currentToken))
            {
                result += currentToken;
            }
            else
            {
                // Pieces are trimmed, so "1 * 2" becomes "12". A whitespace-only piece adds one
                // space unless the previous raw piece was exactly one space.
                if(previousToken != " ")
                    result += " ";
            }
            previousToken = s;
        }

		DebugExtension.Log( "Shop Price String After Clean Up: " + result );

		return result;
	}

    public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginPriceDescriptorConfigurator( this );
		StoreValuesToRemoteConfiguration();
        RemoteConfigurationCore.EndPriceDescriptorConfigurator();
	}
}
