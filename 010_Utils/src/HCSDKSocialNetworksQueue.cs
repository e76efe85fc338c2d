using System;
using System.Collections.Generic;
using TalriNixSDK.API.SocialNetwork;

/// <summary>
/// Класс-очередь сетевых профилей. Следит за тем, очередь рабочие сетевые профили и активный профиль.
/// Позволяет добавлять и обрабатывать как работоспособные, так и неработоспособные социальные сетевые профили.
/// </summary>
public class HCSDKSocialNetworksQueue
{
	/// <summary>
	/// Null when no network has been activated yet or after ResetActiveNetwork.
	/// </summary>
	private SocialNetworkProfiler? activeNetwork;
	private List<SocialNetworkProfiler> networksQueue = new List<SocialNetworkProfiler>();

	/// <summary>
	/// Добавляет работоспособную или неработоспособную социальную сеть в конец очереди.
	/// </summary>
	/// <param name="netType">Тип сети.</param>
	public void AddNetwork(SocialNetworkProfiler netType)
	{
		//Двойное добавление сети не допускается.
		if (!networksQueue.Contains(netType))
		{
			networksQueue.Add(netType);
		}
	}

	/// <summary>
	/// Возвращает активный сетевой профиль.
	/// </summary>
	/// <returns></returns>
	public SocialNetworkProfiler GetActiveNetwork()
	{
		if (!activeNetwork.HasValue)
		{
			// Callers should check HasActiveNetwork first, since an empty value throws.
			throw new Exception("HCSDKSocialNetworksQueue.GetActiveNetwork: there is no active network. Check it before get it.");
		}
		return activeNetwork.Value;
	}

	/// <summary>
	/// Возвращает, есть ли ещё сети в очереди.
	/// </summary>
	/// <returns></returns>
	public bool HasMoreNetworks()
	{
		// The active network is not counted; it has already left the queue.
		return networksQueue.Count > 0;
	}

	/// <summary>
	/// Возвращает, есть ли активная сеть.
	/// </summary>
	/// <returns></returns>
	public bool HasActiveNetwork()
	{
		return activeNetwork != null;
	}

	/// <summary>
	/// Сбрасывает активный сетевой профиль.
	/// </summary>
	public void ResetActiveNetwork()
	{
		activeNetwork = null;
	}

	/// <summary>
	/// Попытаться обработать следующую сеть из очереди.
	/// </summary>
	public void ActivateNextNetwork()
	{
		//Дабы не перенаряжать потом true/false не забудем, что вызывать это можно только когда сетей еще есть.
		if (HasMoreNetworks())
		{
			//Берем заказ.
			activeNetwork = networksQueue[0];
			//Удаляем чувака из очереди.
			networksQueue.RemoveAt(0);
		}
	}
}
