/*
 * Owns one instance of every analytics event and provider type, created by reflection in the
 * static constructor and kept in static dictionaries keyed by exact runtime type. The component
 * publishes itself through a weak Instance reference and initialises providers once the HCSDK
 * wrapper reports ready. It forwards pause, unpause, quit and FixedUpdate ticks to all events, so
 * pending events are sent from FixedUpdate, and callers reach the shared objects through GetEvent
 * and GetProvider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Held weakly and cleared in OnDestroy, so Instance returns null before Awake and after this
    /// component is destroyed.
    /// </summary>
    private static WeakReference self;

    /// <summary>
    /// Static, so registered events and their pending state outlive any single manager component.
    /// </summary>
    private static Dictionary<Type, AnalyticsEventBase> events = new Dictionary<Type, AnalyticsEventBase>();
    private static Dictionary<Type, AnalyticsProviderBase> providers = new Dictionary<Type, AnalyticsProviderBase>();

    private bool areProvidersInitialized;


    public static AnalyticsManager Instance
    {
        get
        {
            if (self != null && self.IsAlive)
            {
                return self.Target as AnalyticsManager;
            }

            return null;
        }
    }

    static AnalyticsManager()
    {
        var eventTypes = TypesCollector.CollectDescendantsOfType<AnalyticsEventBase>(false);
        foreach (var eventType in eventTypes)
        {
            // Activator.CreateInstance needs a public parameterless constructor on each collected
            // type.
            var eventInstance = Activator.CreateInstance(eventType) as AnalyticsEventBase;
            RegisterEvent(eventInstance);
        }

        var providerTypes = TypesCollector.CollectDescendantsOfType<AnalyticsProviderBase>(false);
        foreach (var providerType in providerTypes)
        {
            var providerInstance = Activator.CreateInstance(providerType) as AnalyticsProviderBase;
            RegisterProvider(providerInstance);
        }
    }


    private static void RegisterEvent(AnalyticsEventBase evt)
    {
        var registedEventType = evt.GetType();
        if (!events.ContainsKey(registedEventType))
        {
            events.Add(registedEventType, evt);
        }
    }

    private static void RegisterProvider(AnalyticsProviderBase provider)
    {
        var registedProviderType = provider.GetType();
        if (!providers.ContainsKey(registedProviderType))
        {
            providers.Add(registedProviderType, provider);
        }
    }


    void Awake()
    {
        self = new WeakReference(this);
    }

    void Start()
    {
        TryToInitProviders();
        InitEvents();
    }

    void OnDestroy()
    {
        // The reference is cleared only while it still points at this component, so destroying an
        // older manager does not hide a newer one.
        if (self != null && self.IsAlive && self.Target == this)
        {
            self = null;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        foreach (var evt in events.Values)
        {
            if (pauseStatus)
            {
                evt.OnAppPause();
            }
            else
            {
                evt.OnAppUnpause();
            }
        }
    }

    void OnApplicationQuit()
    {
        foreach (var evt in events.Values)
        {
            evt.OnAppQuit();
        }
    }

    /// <summary>
    /// Called from Start and on every FixedUpdate until the SDK is ready; areProvidersInitialized
    /// makes each provider's Init run only once per manager.
    /// </summary>
    void TryToInitProviders()
    {
        if (!areProvidersInitialized && HCSDKWrapper.IsReady())
        {
            areProvidersInitialized = true;

            foreach (var provider in providers.Values)
            {
                provider.Init();
            }
        }
    }


    void InitEvents()
    {
        foreach (var evt in events.Values)
        {
            evt.Init();
        }
    }


    public TEvent GetEvent<TEvent>() where TEvent : AnalyticsEventBase
    {
        AnalyticsEventBase evt;
        // The lookup uses the exact type, so asking for a base class returns null even when a
        // derived event is registered.
        events.TryGetValue(typeof(TEvent), out evt);

        return evt as TEvent;
    }

    public TProvider GetProvider<TProvider>() where TProvider : AnalyticsProviderBase
    {
        AnalyticsProviderBase provider;
        providers.TryGetValue(typeof(TProvider), out provider);

        return provider as TProvider;
    }

    void FixedUpdate()
    {
        TryToInitProviders();

        foreach (var evt in events.Values)
        {
            evt.Update();
        }
    }
}
