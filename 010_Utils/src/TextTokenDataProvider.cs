/*
 * Abstract Unity component that returns a token's value by id and lets listeners subscribe or
 * unsubscribe to changes of one token.
 */
using UnityEngine;

public abstract class TextTokenDataProvider : MonoBehaviour 
{
    public delegate void OnTokenChangedDelegate(string tokenId);

    public abstract string GetTokenValue(string tokenId);
    public abstract void SubscribeOnTokenChanged(OnTokenChangedDelegate listener, string tokenId);
    public abstract void UnsubscribeOnTokenChanged(OnTokenChangedDelegate listener, string tokenId);
}
