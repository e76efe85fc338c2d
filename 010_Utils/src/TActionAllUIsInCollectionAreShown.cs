/*
 * Tutorial condition that is true only when the UI collection has at least one link and every link
 * reports it is shown. An empty collection gives false.
 */
using System.Collections.Generic;
using UnityEngine;

public class TActionAllUIsInCollectionAreShown : TutorialActivatorBase
{
	
	protected override bool CheckCondition()
	{
		bool result = false;
		
		ICollection<UITutorialLink> links = TutorialManager.Instance.GetUICollection();
		
		if(links.Count > 0)
		{
			result = true;
			foreach(UITutorialLink link in TutorialManager.Instance.GetUICollection())
			{
				result = result && link.IsShown();
			}
		}
		
		return result;
	}
}
