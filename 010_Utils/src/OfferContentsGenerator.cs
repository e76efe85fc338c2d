/*
 * Turns an offer activation index into OfferContents: a card id chosen through a sequence of
 * indices into a card id list, plus a fixed skull count. The sequence, ids and count are read
 * through remote configuration with the inspector values as defaults. They are stored there as
 * comma-separated text and copied back into the fields by ReadFromRemoteConfiguration.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Offer))]
[DisallowMultipleComponent]
public class OfferContentsGenerator : MonoBehaviour, IRemoteConfigurationSeriazable
{
	[SerializeField]
	int[] cardIndicesSequence;
	[SerializeField]
	HCString[] cardsIds;
	[SerializeField]
	int skullsCount;

	static string cardIndicesSequenceKey = "CardIndicesSequence";
	static string cardsIdsKey = "CardsIds";
	static string skullsCountKey = "SkullsCount";

	public int[] CardIndicesSequence 
	{ 
		get
		{
			return CardIndicesFromString(RemoteConfigurationCore.Instance.GetOfferGeneratorConfigurationValue(this, cardIndicesSequenceKey, StringFromCardIndices(cardIndicesSequence), true));
		}
	}

	public HCString[] CardsIds
	{ 
		get 
		{
			return CardsIdsFromString( RemoteConfigurationCore.Instance.GetOfferGeneratorConfigurationValue( this, cardsIdsKey, StringFromCardsIds( cardsIds ), true ) );
		}
	}

	public int SkullsCount
	{
        get
        {
            return RemoteConfigurationCore.Instance.GetOfferGeneratorConfigurationValue(this, skullsCountKey, skullsCount);
        }
	}

	public Offer GetOffer()
	{
		return GetComponent<Offer>();
	}
	
	public OfferContents Generate( int offerIndex )
	{
		OfferContents result = new OfferContents();

		// The sequence position comes from the field, while ids come from the remote-backed
		// property. An empty sequence or an empty id list makes the modulo throw. Example:
		// sequence [3, -5, 1], four ids and offerIndex 7 give position 1, where -5 becomes 5, and
		// 5 % 4 selects the second id.
		int si = offerIndex % cardIndicesSequence.Length;
		var idStrings = CardsIds;

		int i = cardIndicesSequence[si];
		if ( i < 0 )
			i *= -1;

		i = i % ( idStrings.Length );

		result.cardId = idStrings[i].internalString;
		result.skullsCount = SkullsCount;

		return result;
	}

	public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginOfferGeneratorConfigurator( this );
		RemoteConfigurationCore.StoreOfferGeneratorConfiguratorValue( cardIndicesSequenceKey, StringFromCardIndices( cardIndicesSequence ) );
		RemoteConfigurationCore.StoreOfferGeneratorConfiguratorValue( cardsIdsKey, StringFromCardsIds( cardsIds ) );
		RemoteConfigurationCore.StoreOfferGeneratorConfiguratorValue( skullsCountKey, skullsCount.ToString() );
		RemoteConfigurationCore.EndOfferGeneratorConfigurator();
	}

	public void ReadFromRemoteConfiguration()
	{
		cardIndicesSequence = CardIndicesSequence;
		cardsIds = CardsIds;
		skullsCount = SkullsCount;
	}

	private string StringFromCardIndices( int[] source )
	{
		string result = string.Empty;
		for ( int i = 0; i < source.Length; ++i )
		{
			if ( i > 0 )
				result += ',';
			result += source[i].ToString();
		}
		return result;
	}

	private int[] CardIndicesFromString( string source )
	{
		// Empty entries are dropped, so "1,,2" reads as two indices; non-numeric entries make
		// int.Parse throw.
		string[] tokens = source.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
		int[] result = new int[tokens.Length];

		for ( int i = 0; i < result.Length; ++i )
		{
			result[i] = int.Parse( tokens[i] );
		}

		return result;
	}

	private string StringFromCardsIds( HCString[] source )
	{
		string result = string.Empty;
		for ( int i = 0; i < source.Length; ++i )
		{
			if ( i > 0 )
				result += ',';
			result += source[i].internalString;
		}
		return result;
	}

	private HCString[] CardsIdsFromString( string source )
	{
		// Ids are split on commas, so they must not contain one.
		string[] tokens = source.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
		HCString[] result = new HCString[tokens.Length];

		for ( int i = 0; i < result.Length; ++i )
		{
			result[i] = new HCString();
			result[i].internalString = tokens[i];
		}

		return result;
	}
}
