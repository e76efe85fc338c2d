/*
 * Keeps SelectionArea objects in the order of their own comparison, and TestPoint returns the
 * first hit in that order. UpdateWithCamera repositions every area and then re-sorts, since their
 * order may change. Init must run before any other call.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionAreaController
{
	private List<SelectionArea> areas;
	
	public void Init()
	{
		areas = new List<SelectionArea>();
		
	}
	
	public void Deinit()
	{

	}

	public void AddArea(SelectionArea area)
	{
		// Areas already present are skipped. For example, a BinarySearch result of −3 becomes
		// insertion index 2 and keeps the list sorted.
		if (!areas.Contains(area))
		{
			int index = areas.BinarySearch(area);
			if (index < 0)
			{
				index = ~index;
			}
			
			areas.Insert(index, area);
		}
	}
	
	public void RemoveArea(SelectionArea area)
	{
		areas.Remove(area);
	}
	
	public ObvoNexGameObject TestPoint(Vector2 point)
	{
		ObvoNexGameObject result = null;
		foreach (SelectionArea area in areas)
		{
			result = area.TestPoint(point);
			if (result != null)
			{
				break;
			}
		}
		return result;
	}
	
	public void UpdateWithCamera(RTSCameraController cam)
	{
		foreach (SelectionArea area in areas)
		{
			area.UpdatePositionWithCamera(cam);
		}
		areas.Sort();
	}
}
