/*
 * Loads every card description prefab from the Resources folder CardDescriptions, keeps copies
 * under an inactive persistent root and serves them by id. It also counts the cards not hidden
 * from the library. Init must run before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CardDescriptionsController
{
	private static Dictionary<string, CardDescription> descriptions;
	private static GameObject descriptionsRoot;
	private static int visibleCount;

	public static void Init()
	{
		descriptions = new Dictionary<string, CardDescription>();
		descriptionsRoot = new GameObject("CardDescriptions");
		GameObject.DontDestroyOnLoad(descriptionsRoot);
		descriptionsRoot.SetActive(false);

		var cardsForLoad = Resources.LoadAll<GameObject>("CardDescriptions/");

		foreach (var loadObj in cardsForLoad)
		{
			var copyObj = GameObject.Instantiate(loadObj) as GameObject;
			GameObject.DontDestroyOnLoad(copyObj);
			var cardDesc = copyObj.GetComponent<CardDescription>();
			// Ids come from prefab names, and renaming the copy drops the suffix that Instantiate
			// adds. Two prefabs with the same name make Add throw.
			cardDesc.id = loadObj.name;
			copyObj.name = cardDesc.id;
			descriptions.Add(cardDesc.id, cardDesc);
			copyObj.transform.parent = descriptionsRoot.transform;

			if (!cardDesc.hideInLibrary)
			{
				visibleCount++;
			}
		}
	}

	public static void Deinit()
	{
		descriptions = null;
		GameObject.Destroy(descriptionsRoot);
	}

	public static IEnumerable<string>GetCardDescriptionsIds()
	{
		return descriptions.Keys;
	}

	public static int GetCardDescriptionsCount()
	{
		return visibleCount;
	}
	public static int GetCardDescriptionsWitchInvisibleCount()
	{
		return descriptions.Count;
	}

	
	public static CardDescription GetCardDescriptionById(string id)
	{
		CardDescription desc = null;

		// AI descriptions take priority. The shared table is consulted only when the AI has none
		// and the id is non-empty, so a null or empty id gets nothing from it.
		if (AIManager.Instance != null)
		{
			desc = AIManager.Instance.GetAICardDescription(id);
		}

		if (desc == null && !string.IsNullOrEmpty(id))
		{
			descriptions.TryGetValue(id, out desc);
		}

		return desc;
	}

	
}
