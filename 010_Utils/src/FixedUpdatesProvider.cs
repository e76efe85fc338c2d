/*
 * Sends pre, main and post fixed-update calls to registered game objects. Objects are grouped into
 * one bucket per typesOrder entry, and buckets run in that order. Additions go straight into a
 * bucket. Removals are queued in a parallel set of buckets and applied at the end of each Call
 * pass, so an object removed during a pass is still visited for the rest of that pass and is gone
 * before the next pass. Objects whose GameObject is inactive stay registered but are skipped.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;
using System.Collections.Generic;
using System;

public class FixedUpdatesProvider
{
    /// <summary>
    /// Order matters twice: the first assignable entry picks the list, so subclasses must come
    /// before bases, and lists run in this order each tick. ObvoNexGameObject is last as the
    /// catch-all.
    /// </summary>
    private static readonly Type[] typesOrder = new Type[] { typeof(Projectile), typeof(Unit), typeof(StaticGameObject), typeof(ObvoNexGameObject) };
    /// <summary>
    /// One list per typesOrder entry, at the same index.
    /// </summary>
    private readonly List<List<ObvoNexGameObject>> subscribers;
    /// <summary>
    /// Pending removals, indexed like subscribers; ClearSubscribers applies and empties them.
    /// </summary>
    private readonly List<List<ObvoNexGameObject>> removeCandidates;

    public FixedUpdatesProvider()
    {
        subscribers = new List<List<ObvoNexGameObject>>();
        for (int i = 0; i < typesOrder.Length; i++)
        {
            subscribers.Add(new List<ObvoNexGameObject>());
        }

        removeCandidates = new List<List<ObvoNexGameObject>>();
        for (int i = 0; i < typesOrder.Length; i++)
        {
            removeCandidates.Add(new List<ObvoNexGameObject>());
        }
    }

    public void AddSubscriber(ObvoNexGameObject subscriber)
    {
        List<ObvoNexGameObject> list = this.GetListByObject(subscriber, subscribers);
        list.Add(subscriber);
    }

    public void RemoveSubscriber(ObvoNexGameObject subscriber)
    {
        List<ObvoNexGameObject> list = this.GetListByObject(subscriber, removeCandidates);
        list.Add(subscriber);
    }

    private List<ObvoNexGameObject> GetListByObject(ObvoNexGameObject sgo, List<List<ObvoNexGameObject>> list)
    {
        List<ObvoNexGameObject> typedList = null;
        // Every subscriber is an ObvoNexGameObject, so the last typesOrder entry always matches
        // and a list is always found; a Unit subclass, for example, lands at index 1.
        Type type = sgo.GetType();
        for (int typeIndex = 0; typeIndex < typesOrder.Length; typeIndex++)
        {
            if (typesOrder[typeIndex].IsAssignableFrom(type))
            {
                typedList = list[typeIndex];
                break;
            }
        }
        return typedList;
    }

    private void ClearSubscribers()
    {
        for (int i = 0; i < removeCandidates.Count; i++)
        {
            foreach (var removeObject in removeCandidates[i])
            {
                // List.Remove drops only the first occurrence, so an object added twice needs two
                // removals.
                subscribers[i].Remove(removeObject);
            }
            removeCandidates[i].Clear();
        }
    }

    public void CallFixedUpdates()
    {
        for (int k = 0; k < subscribers.Count; k++)
        {
            foreach (var sgo in subscribers[k])
            {
                if (sgo.gameObject.activeSelf)
                {
                    sgo.MyFixedUpdate();
                }
            }
        }

        ClearSubscribers();
    }

    public void CallPreFixedUpdates()
    {
        for (int k = 0; k < subscribers.Count; k++)
        {
            foreach (var sgo in subscribers[k])
            {
                if (sgo.gameObject.activeSelf)
                {
                    sgo.PreFixedUpdate();
                }
            }
        }

        ClearSubscribers();
    }

    public void CallPostFixedUpdates()
    {
        for (int k = 0; k < subscribers.Count; k++)
        {
            foreach (var sgo in subscribers[k])
            {
                if (sgo.gameObject.activeSelf)
                {
                    sgo.PostFixedUpdate();
                }
            }
        }

        ClearSubscribers();
    }

    public string GetCheckSumForSubscribers()
    {
        string checkSumStr = string.Empty;
        for (int i = 0; i < subscribers.Count; i++)
        {
            // Per-bucket checksums are appended in typesOrder order.
            checkSumStr += CheckSumCalculator.CalculateCheckSumFor(subscribers[i]);
        }
        return checkSumStr;
    }
}
