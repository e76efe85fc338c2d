/*
 * Keeps the player's queue of unopened booster ids and turns them into cards. The constructor
 * reads booster descriptions from an XML config, each with guaranteed card ids, guaranteed
 * rarities and weighted rarity chances, and LoadNet and StoreNet move the queue to and from the
 * profile XML. UnpackNextBooster pops the oldest id, fills a three-card pack from guaranteed
 * cards, then guaranteed rarities, then weighted draws, grants the cards and saves the profile.
 * The rarity index it draws from is built lazily on the first unpack.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class HCPlayerprofileBooster : HCPlayerProfileBase
{	
	public HCPlayerprofileBooster(HCPlayerProfile pp)
	{
		PlayerProfile = pp;
		
		HCXMLParser document = HCXMLParser.CreateDocument("/Configs/boosters.xml");
		// If the config fails to load, boosterDescs stays null while the queue is still created.
		if (document != null)
		{
			boosterDescs = new Dictionary<string, HCBooster>();

			document.EnumirateNodes("boosters", BoosterDescsReader, null, boosterDescs);
		}
		unopenedBoosters = new List<string>();
	}
	
	/// <summary>
	/// One weighted entry; chance is a percentage, and a booster's entries must sum to exactly 100
	/// for weighted draws to run.
	/// </summary>
	class HCBoosterCard
	{
		public CardDescription.Rarity rarity;
		public float chance;
	}
	
	/// <summary>
	/// Parsed form of one booster config node; its lists start empty so the readers can append
	/// directly.
	/// </summary>
	class HCBooster
	{
		public string id;
		public List<CardDescription.Rarity> guaranteed_rarity;
		public List<string> guaranteed_card;

		public List<HCBoosterCard> cards;
		
		public HCBooster()
		{
			guaranteed_rarity = new List<CardDescription.Rarity>();
			guaranteed_card = new List<string>();
			cards = new List<HCBoosterCard>();
		}
	}
	
	Dictionary<string, HCBooster> boosterDescs;
	/// <summary>
	/// Card ids grouped by rarity, built once by RecheckCards and not rebuilt afterwards.
	/// </summary>
	Dictionary<CardDescription.Rarity, List<string> > cardsByRarity;
	
	HCPlayerProfile PlayerProfile = null;
	
	void RecheckCards()
	{
		// Only the first call builds the index; cards marked hideInLibrary are left out, so a
		// rarity whose cards are all hidden gets no key.
		if(cardsByRarity == null)
		{
			IEnumerable<string> ids = CardDescriptionsController.GetCardDescriptionsIds();
			
			cardsByRarity = new Dictionary<CardDescription.Rarity, List<string>>();
			
			foreach(string id in ids)
			{
				CardDescription cd = CardDescriptionsController.GetCardDescriptionById(id);
				if(cd != null && !cd.hideInLibrary)
				{	
					List<string> rarityList = null;
					if(cardsByRarity.TryGetValue(cd.rarity, out rarityList))
					{
						rarityList.Add(id);
					}
					else
					{
						rarityList = new List<string>();
						rarityList.Add(id);
						cardsByRarity.Add(cd.rarity, rarityList);	
					}
				}
			}
		}
	}
	
	void BoosterDescsReader(HCXMLParser sender, object xml_node, object user_data)
	{
		// Called per boosters node; a node without an id is skipped, and a repeated id makes
		// Dictionary.Add throw.
		Dictionary<string, HCBooster> BoosterDescriptions = user_data as Dictionary<string, HCBooster>;
		string cardid_str = string.Empty;
		if(sender.GetValue(xml_node,"id",ref cardid_str))
		{
			if(BoosterDescriptions != null)
			{
				HCBooster booster = new HCBooster();
				
				sender.EnumirateNodes("guaranteed_card", GuaranteedEnumerator, xml_node, booster);
				sender.EnumirateNodes("card", CardsEnumerator, xml_node, booster.cards);
				
				BoosterDescriptions.Add(cardid_str, booster);
			}
		}		
	}
	
	void GuaranteedEnumerator(HCXMLParser sender, object xml_node, object user_data)
	{
		HCBooster booster= user_data as HCBooster;
		if(booster != null)
		{
			string rarity_str = string.Empty;
			// One guaranteed_card node may give a rarity, a card id, or both; Enum.Parse throws if
			// the rarity name is not a member.
			if(sender.GetValue(xml_node,"rarity",ref rarity_str) && booster.guaranteed_rarity != null)
			{
				CardDescription.Rarity rarity = (CardDescription.Rarity)Enum.Parse(typeof(CardDescription.Rarity), rarity_str);
				booster.guaranteed_rarity.Add(rarity);
			}
			
			string card_str = string.Empty;
			if(sender.GetValue(xml_node,"card",ref card_str) && booster.guaranteed_card != null)
			{
				booster.guaranteed_card.Add(card_str);
			}
			
		}
	}
	
	void CardsEnumerator(HCXMLParser sender, object xml_node, object user_data)
	{
		List<HCBoosterCard> cards = user_data as List<HCBoosterCard>;
		
		string rarityStr = string.Empty;
		float chance = 0f;
		
		// An entry missing either rarity or chance is skipped.
		if(sender.GetValue(xml_node,"rarity", ref rarityStr) && sender.GetValue(xml_node,"chance", ref chance) && cards != null)
		{
			HCBoosterCard booster = new HCBoosterCard();
			booster.rarity = (CardDescription.Rarity)Enum.Parse(typeof(CardDescription.Rarity), rarityStr);
			booster.chance = chance;
			
			cards.Add(booster);
		}
	}
	
	public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
	{
		// The queue is replaced rather than merged, and saved ids keep their order.
		Reset();
		
		HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
		unopenedBoosters.Clear();
		if (parser != null)
		{
			parser.EnumirateNodes("unopened_booster", BoosterReader, null, null);
		}
	}

	public override void StoreNet(XmlDocument doc, XmlElement root, int version)
	{
		HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
		if (parser != null)
		{
			int i = 0;
			// One unopened_booster node per queued id, in queue order, so LoadNet restores the
			// same order.
			for( i = 0; i < unopenedBoosters.Count; i++)
			{
				object node = parser.CreateNode("unopened_booster", null);
				if (node != null)
				{
					parser.SetValue(node, "id_booster", unopenedBoosters[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Index 0 is opened next; TakeBooster appends to the end.
	/// </summary>
	List<string> unopenedBoosters;
	void BoosterReader(HCXMLParser sender, object xml_node, object user_data)
	{
		string data = string.Empty;
		if (sender.GetValue(xml_node, "id_booster", ref data))
		{
			unopenedBoosters.Add(data);
		}
	}
	
	public int GetUnopenedBoostersCnt()
	{
		return unopenedBoosters.Count;
	}
	
		
	public List<string> UnpackNextBooster()
	{
		List<string> cardsInPack = new List<string>();
		
		// With an empty queue an empty list is returned and nothing is saved.
		if(unopenedBoosters.Count > 0)
		{
			BoostersOpenedInDayAnalyticsEvent analyticsEvent = AnalyticsManager.Instance.GetEvent<BoostersOpenedInDayAnalyticsEvent>();
			analyticsEvent.AddBoosters(1);
			
			if(SingletonMonoBehaviour<AchievementManager>.Instance)
				SingletonMonoBehaviour<AchievementManager>.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchBoosterOpened);
			
			string booster_id = unopenedBoosters[0];
			unopenedBoosters.RemoveAt(0);
			RecheckCards();
			
			// Pack size; each stage below stops adding once it is reached, so guaranteed cards
			// take priority over guaranteed rarities.
			int BOOSTER_CARDS = 3;
			
			HCBooster booster_desc = null;
			
			// An id missing from the config leaves the pack empty.
			if(boosterDescs.TryGetValue(booster_id, out booster_desc))
			{
				for(int i = 0; i < booster_desc.guaranteed_card.Count; i++)
				{
					if(cardsInPack.Count < BOOSTER_CARDS)
					{
						cardsInPack.Add(booster_desc.guaranteed_card[i]);
					}
				}
				
				for(int i = 0; i < booster_desc.guaranteed_rarity.Count; i++)
				{
					List<string> cardsByThisRarity = null;
					
					// A guaranteed rarity with no indexed cards adds nothing and leaves its slot
					// to the weighted draws.
					if(cardsByRarity.TryGetValue(booster_desc.guaranteed_rarity[i], out cardsByThisRarity))
					{
						if(cardsByThisRarity != null)
						{
							if(cardsInPack.Count < BOOSTER_CARDS)
							{
								int randomIdx = UnityEngine.Random.Range(0, cardsByThisRarity.Count);
								cardsInPack.Add(cardsByThisRarity[randomIdx]);
							}
						}
						else
						{
							DebugExtension.LogError("UnpackNextBooster error 1");
						}
					}
				}
				
				
				while(cardsInPack.Count < BOOSTER_CARDS)
				{
					float sum = 0;
					bool anyDrawable = false;
					
					for(int i = 0; i < booster_desc.cards.Count; i++)
					{
						sum += booster_desc.cards[i].chance;
						// Breaks out when no positive-chance rarity has cards, since the loop
						// could then never fill the pack.
						if(booster_desc.cards[i].chance > 0 && cardsByRarity.ContainsKey(booster_desc.cards[i].rarity))
							anyDrawable = true;
					}
					
					if(!anyDrawable)
					{
						DebugExtension.LogError("UnpackNextBooster error 3: no cards for weighted rarities");
						break;
					}
					
					// Example: chances 70, 25 and 5 with r = 82 miss [0,70) and land in [70,95),
					// picking the second rarity.
					if(sum == 100)
					{
						float r = UnityEngine.Random.Range(0f, 100f);
						float a = 0f;
						float b = 0f;
						for(int i = 0; i < booster_desc.cards.Count; i++)
						{
							b += booster_desc.cards[i].chance;
							if(r >= a && r < b)
							{
								List<string> cardsByThisRarity = null;
								
								// A bucket whose rarity has no cards adds nothing, and the while
								// loop draws again.
								if(cardsByRarity.TryGetValue(booster_desc.cards[i].rarity, out cardsByThisRarity))
								{
									int randomIdx = UnityEngine.Random.Range(0, cardsByThisRarity.Count);
									cardsInPack.Add(cardsByThisRarity[randomIdx]);
									
									i = booster_desc.cards.Count;
									break;
								}
							}
							a = b;
						}
					}
					else
					{
						DebugExtension.LogError("UnpackNextBooster error 2: sum of probability must be 100");
						break;
					}
				}
			}
			
			// Logged when an unknown id, a bad chance sum or undrawable rarities leave the pack
			// short.
			if(cardsInPack.Count != BOOSTER_CARDS)
			{
				DebugExtension.LogError("its a magic");
			}
			
			HCPlayerProfileCards playerCards = PlayerProfile.GetProfileComponent<HCPlayerProfileCards>();
			if(playerCards != null)
			{
				// Only the first Elite or Leader card shows the rate prompt; every card is still
				// granted.
				bool bHasElite = false;
				foreach(string id in cardsInPack)
				{
					if(!bHasElite)
					{
						CardDescription cd = CardDescriptionsController.GetCardDescriptionById(id);
						if(cd.rarity == CardDescription.Rarity.Elite || cd.rarity == CardDescription.Rarity.Leader)
						{
							SingletonMonoBehaviour<Utils.Rate.SimpleRateController>.Instance.ShowRateMe();
							bHasElite = true;
						}
					}
					
					
					playerCards.TakeCard(id);
				}
			}
			// Saves the profile, including the shortened queue, even when no card component
			// exists.
			HCPlayerProfile.Instance.Store();
		}
		return cardsInPack;
	}
	
	public bool IsUnopenedBoosterExist(string booster_id)
	{
		bool result = false;
		
		for(int i = 0; i < unopenedBoosters.Count; i++)
		{
			if(unopenedBoosters[i] == booster_id)
			{
				result = true;
				break;
			}
		}
		
		return result;
	}
	
	public void TakeBooster(string booster_id, int count)
	{
		// Appends count copies; zero or a negative count adds none.
		for(int i = 0; i < count; i++)
		{
			unopenedBoosters.Add(booster_id);
		}
	}
	
	public override void Reset()
	{
		// Clears only the queue; the loaded descriptions and the rarity index remain.
		unopenedBoosters.Clear();
	}
}
