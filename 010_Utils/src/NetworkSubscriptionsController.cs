/*
 * Turns the plain delegate fields of the network layer into Observers that many subscribers can
 * share. Each token class, with zero to four parameters, binds its own handler into a caller's
 * delegate variable, so invoking that delegate raises the token's observer. The controller caches
 * tokens by delegate type and by delegate value. The first GetSubscriptionToken call on a variable
 * binds it, and later calls on the same variable return the same token. Init must run before any
 * lookup.
 */
using System;
using System.Collections.Generic;

using Network.ClientEngine.GameClient;

/// <summary>
/// Token for a parameterless Action. The generic classes below do the same for one to four
/// parameters.
/// </summary>
public class NetworkSubcsriptionToken
{
    private readonly Observer subscriptionObserver = new Observer();

    public Observer SubscriptionObserver
    {
        get
        {
            return subscriptionObserver;
        }
    }

    /// <summary>
    /// Overwrites the caller's variable with this token's handler instead of adding to it, so any
    /// delegate it held before is replaced.
    /// </summary>
    public void Bind(out System.Action action)
    {
        action = OnDelegate;
    }

    private void OnDelegate()
    {
        subscriptionObserver.RaiseEvent();
    }
}

public class NetworkSubcsriptionToken<TParam1>
{
    private readonly Observer<TParam1> subscriptionObserver = new Observer<TParam1>();

    public Observer<TParam1> SubscriptionObserver
    {
        get
        {
            return subscriptionObserver;
        }
    }

    public void Bind(out Action<TParam1> action)
    {
        action = OnDelegate;
    }

    private void OnDelegate(TParam1 param1)
    {
        subscriptionObserver.RaiseEvent(param1);
    }
}

public class NetworkSubcsriptionToken<TParam1, TParam2>
{
    private readonly Observer<TParam1, TParam2> subscriptionObserver = new Observer<TParam1, TParam2>();

    public Observer<TParam1, TParam2> SubscriptionObserver
    {
        get
        {
            return subscriptionObserver;
        }
    }

    public void Bind(out Action<TParam1, TParam2> action)
    {
        action = OnDelegate;
    }

    private void OnDelegate(TParam1 param1, TParam2 param2)
    {
        subscriptionObserver.RaiseEvent(param1, param2);
    }
}

public class NetworkSubcsriptionToken<TParam1, TParam2, TParam3>
{
    private readonly Observer<TParam1, TParam2, TParam3> subscriptionObserver = new Observer<TParam1, TParam2, TParam3>();

    public Observer<TParam1, TParam2, TParam3> SubscriptionObserver
    {
        get
        {
            return subscriptionObserver;
        }
    }

    public void Bind(out Action<TParam1, TParam2, TParam3> action)
    {
        action = OnDelegate;
    }

    private void OnDelegate(TParam1 param1, TParam2 param2, TParam3 param3)
    {
        subscriptionObserver.RaiseEvent(param1, param2, param3);
    }
}

public class NetworkSubcsriptionToken<TParam1, TParam2, TParam3, TParam4>
{
    private readonly Observer<TParam1, TParam2, TParam3, TParam4> subscriptionObserver = new Observer<TParam1, TParam2, TParam3, TParam4>();

    public Observer<TParam1, TParam2, TParam3, TParam4> SubscriptionObserver
    {
        get
        {
            return subscriptionObserver;
        }
    }

    public void Bind(out Action<TParam1, TParam2, TParam3, TParam4> action)
    {
        action = OnDelegate;
    }

    private void OnDelegate(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4)
    {
        subscriptionObserver.RaiseEvent(param1, param2, param3, param4);
    }
}

public class NetworkSubscriptionsController
{
    /// <summary>
    /// The outer key is the delegate's runtime type. The inner key is the bound delegate itself,
    /// and the token is stored as an object and cast back on lookup.
    /// </summary>
    Dictionary<Type, Dictionary<object, object>> tokens;

    public void Init()
    {
        tokens = new Dictionary<Type, Dictionary<object, object>>();
    }

    public void Deinit()
    {
    }

    public NetworkSubcsriptionToken GetSubscriptionToken(ref System.Action action)
    {
        NetworkSubcsriptionToken token;

        Dictionary<object, object> tokensOfType;

        // action must already hold a delegate, because its GetType() is called before any lookup.
        if (!tokens.TryGetValue(action.GetType(), out tokensOfType))
        {
            tokensOfType = new Dictionary<object, object>();
            tokens.Add(action.GetType(), tokensOfType);
        }

        object result;

        // Matches once action already holds this token's handler from an earlier call, since
        // delegates with the same target and method compare equal.
        if (tokensOfType.TryGetValue(action, out result))
        {
            token = result as NetworkSubcsriptionToken;
        }
        else
        {
            token = new NetworkSubcsriptionToken();
            // Bind runs before Add, so the key is the new handler that the caller's variable now
            // holds and that the next call will pass in.
            token.Bind(out action);
            tokensOfType.Add(action, token);
        }
        return token;
    }

    /// <summary>
    /// Same lookup and binding as the parameterless form, for a one-argument Action.
    /// </summary>
    public NetworkSubcsriptionToken<TParam1> GetSubscriptionToken<TParam1>(ref Action<TParam1> action)
    {
        NetworkSubcsriptionToken<TParam1> token;

        Dictionary<object, object> tokensOfType;

        if (!tokens.TryGetValue(action.GetType(), out tokensOfType))
        {
            tokensOfType = new Dictionary<object, object>();
            tokens.Add(action.GetType(), tokensOfType);
        }

        object result;

        if (tokensOfType.TryGetValue(action, out result))
        {
            token = result as NetworkSubcsriptionToken<TParam1>;
        }
        else
        {
            token = new NetworkSubcsriptionToken<TParam1>();
            token.Bind(out action);
            tokensOfType.Add(action, token);
        }
        return token;
    }


    /// <summary>
    /// Same lookup and binding, for a two-argument Action.
    /// </summary>
    public NetworkSubcsriptionToken<TParam1, TParam2> GetSubscriptionToken<TParam1, TParam2>(ref Action<TParam1, TParam2> action)
    {
        NetworkSubcsriptionToken<TParam1, TParam2> token;

        Dictionary<object, object> tokensOfType;

        if (!tokens.TryGetValue(action.GetType(), out tokensOfType))
        {
            tokensOfType = new Dictionary<object, object>();
            tokens.Add(action.GetType(), tokensOfType);
        }

        object result;

        if (tokensOfType.TryGetValue(action, out result))
        {
            token = result as NetworkSubcsriptionToken<TParam1, TParam2>;
        }
        else
        {
            token = new NetworkSubcsriptionToken<TParam1, TParam2>();
            token.Bind(out action);
            tokensOfType.Add(action, token);
        }
        return token;
    }

    /// <summary>
    /// Same lookup and binding, for a three-argument Action. ConnectionController uses this form
    /// for the login callback.
    /// </summary>
    public NetworkSubcsriptionToken<TParam1, TParam2, TParam3> GetSubscriptionToken<TParam1, TParam2, TParam3>(ref Action<TParam1, TParam2, TParam3> action)
    {
        NetworkSubcsriptionToken<TParam1, TParam2, TParam3> token;

        Dictionary<object, object> tokensOfType;

        if (!tokens.TryGetValue(action.GetType(), out tokensOfType))
        {
            tokensOfType = new Dictionary<object, object>();
            tokens.Add(action.GetType(), tokensOfType);
        }

        object result;

        if (tokensOfType.TryGetValue(action, out result))
        {
            token = result as NetworkSubcsriptionToken<TParam1, TParam2, TParam3>;
        }
        else
        {
            token = new NetworkSubcsriptionToken<TParam1, TParam2, TParam3>();
            token.Bind(out action);
            tokensOfType.Add(action, token);
        }
        return token;
    }

    /// <summary>
    /// Same lookup and binding, for a four-argument Action.
    /// </summary>
    public NetworkSubcsriptionToken<TParam1, TParam2, TParam3, TParam4> GetSubscriptionToken<TParam1, TParam2, TParam3, TParam4>(ref Action<TParam1, TParam2, TParam3, TParam4> action)
    {
        NetworkSubcsriptionToken<TParam1, TParam2, TParam3, TParam4> token;

        Dictionary<object, object> tokensOfType;

        if (!tokens.TryGetValue(action.GetType(), out tokensOfType))
        {
            tokensOfType = new Dictionary<object, object>();
            tokens.Add(action.GetType(), tokensOfType);
        }

        object result;

        if (tokensOfType.TryGetValue(action, out result))
        {
            token = result as NetworkSubcsriptionToken<TParam1, TParam2, TParam3, TParam4>;
        }
        else
        {
            token = new NetworkSubcsriptionToken<TParam1, TParam2, TParam3, TParam4>();
            token.Bind(out action);
            tokensOfType.Add(action, token);
        }
        return token;
    }
}
