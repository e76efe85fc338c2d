/*
 * Keeps a table of named text tokens and builds resolvers that replace token ids found in a string
 * with the tokens' current values. A manager flagged global is the shared fallback: resolvers from
 * any other manager bind an id to that manager first and to the global one second. Each resolver
 * splits its string into token and plain slices and subscribes to change notices on the tokens it
 * uses and to add notices on both managers. It then rebuilds its output and raises its event when
 * a relevant token is set, added or removed. Listener lists hold resolvers weakly and prune
 * collected ones as they go.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace TextUtils {
    public class TextTokenManager : MonoBehaviour{

        /// <summary>
        /// When set, Awake makes this manager the global fallback; only the first such manager to
        /// wake is kept, and a later one just logs an error.
        /// </summary>
        [SerializeField] bool globalInstance;

        [HideInInspector, SerializeField]
        public TokenIdValueDescriptor[] m_initialTokenValues;
        
        static TextTokenManager s_instance;
        
		/// <summary>
		/// Token id to storage; an id is the literal text searched for in resolved strings, with no
		/// delimiters added around it.
		/// </summary>
		Dictionary <string, TokenDataStorage> m_tokens = new Dictionary<string, TokenDataStorage>(); 
		/// <summary>
		/// Resolvers to notify when a new id is added, held weakly so this manager does not keep
		/// them alive.
		/// </summary>
		List <System.WeakReference> m_TokensAddedListeners = new List<System.WeakReference>();

		#region Init
        void Awake()
        {
            if (globalInstance)
            {
                if (s_instance != null)
                    DebugExtension.LogError("TextTokenProcessor global instance already set!");
                else
                    s_instance = this;
            }

            if (m_initialTokenValues != null && m_initialTokenValues.Length > 0)
            {
                foreach (TokenIdValueDescriptor item in m_initialTokenValues)
                {
                    // String entries are stored as plain values. Any other data type is wrapped,
                    // and the wrapper casts tokenValue to TextTokenDataProvider, which throws if
                    // the descriptor holds something else.
                    if (item.dataType == TokenIdValueDescriptor.DataType.DataTypeString)
                        SetToken(item.tokenId, item.tokenValue);
                    else
                        SetToken(item.tokenId, new TokenDataWrapper(this, item));
                }  
            }
        }

        ~TextTokenManager()
        {
            foreach (TokenDataStorage tokenStorage in m_tokens.Values)		
            {
                CheckAndDestroyWrapper(tokenStorage);	
            }
        }

        public static TextTokenManager GlobalInsance { get { return s_instance; } }

        /// <summary>
        /// Replacing an existing id first tears down its old wrapper, then stores the value and
        /// notifies that id's change listeners. A new id is stored and announced to the
        /// added-listeners, which may reparse their whole strings.
        /// </summary>
        public void SetToken(string tokenId, object tokenValue)
        {
            TokenDataStorage tokenNeedSetted;
            if (m_tokens.TryGetValue(tokenId, out tokenNeedSetted))
            {
                CheckAndDestroyWrapper(tokenNeedSetted);
                tokenNeedSetted.SetValue(this, tokenValue);
            }
            else
            {
                tokenNeedSetted = new TokenDataStorage(tokenId, tokenValue);
                m_tokens.Add(tokenId, tokenNeedSetted);
                OnTokenAdded(tokenNeedSetted);
            }
        }

        /// <summary>
        /// Listeners hear of the removal after the id has left the table and before its wrapper is
        /// torn down; an unknown id is ignored.
        /// </summary>
        public void RemoveToken(string tokenId)
        {
            TokenDataStorage tokenNeedRemoved;
            if (m_tokens.TryGetValue(tokenId, out tokenNeedRemoved))
            {
                m_tokens.Remove(tokenId);
                tokenNeedRemoved.CallListenersOnRemove(this);
                CheckAndDestroyWrapper(tokenNeedRemoved);
            }
        }

        /// <summary>
        /// Called by a wrapper when its data provider reports a change. The stored object stays the
        /// same, so listeners receive that wrapper again and get fresh text from its ToString.
        /// </summary>
        void TokenValueChanged(string tokenId)
        {
            TokenDataStorage tokenNeedUpdated;
            if (m_tokens.TryGetValue(tokenId, out tokenNeedUpdated))
                tokenNeedUpdated.ValueResultUpdated(this);
        }

        /// <summary>
        /// Only wrapper values hold a subscription on a data provider; plain values need no
        /// teardown.
        /// </summary>
        void CheckAndDestroyWrapper(TokenDataStorage tokenStorage)
        {
            TokenDataWrapper tokenWrapper = tokenStorage.GetValue() as TokenDataWrapper;
            if (tokenWrapper != null)
            {
                tokenWrapper.Destroy();
            }
        }
		#endregion

		#region Runtime

		/// <summary>
		/// If this is the global manager it is the only provider. Otherwise this is the local
		/// provider and the current global instance, possibly null, is the fallback.
		/// </summary>
		public TextTokenResolver ResolverForString(string inStr)
		{
			TextTokenManager localProvider = null, globalProvider = null;
			if (s_instance == this)
				globalProvider = this;
			else { globalProvider = s_instance; localProvider = this; }
			
            TextTokenResolver ret = new TextTokenResolverImpl(localProvider, globalProvider, inStr);
			return ret;
		}
		
		/// <summary>
		/// The resolver is built, read once and dropped; its add subscription is weak, so it can
		/// still be collected.
		/// </summary>
		public string ResolveString(string inStr)
		{
			TextTokenResolver resolver = ResolverForString(inStr);
			return resolver.GetProcessedString();
		}
		
		#endregion 

        #region Additions

        /// <summary>
        /// Runs only for brand-new ids. Each live resolver reacts, and entries whose resolver was
        /// collected are removed in the same pass, so the index advances only past live entries.
        /// </summary>
        private void OnTokenAdded(TokenDataStorage tokenHandle)
        {
            lock (this)
            {
                int i = 0;
                while (i < m_TokensAddedListeners.Count)
                {
                    TextTokenResolverImpl tokenResolver = m_TokensAddedListeners[i].Target as TextTokenResolverImpl;
                    if (tokenResolver != null)
                    {
                        tokenResolver.TokenAdded(this, tokenHandle.TokenId, tokenHandle.GetValue());
                        ++i;
                    }
                    else
                    {
                        m_TokensAddedListeners.RemoveAt(i);
                    }
                }
            }
        }

        #endregion

        #region Data Changes
        /// <summary>
        /// Uses the indexer, so the id must already be in the table; a missing id throws
        /// KeyNotFoundException, and the same holds for unsubscribing.
        /// </summary>
        protected void SubcribeOnTokenChange(TextTokenResolverImpl resolverImpl, string tokenId)
		{
            m_tokens[tokenId].AddListener(resolverImpl);
		}
		
		protected void UnsubcribeOnTokenChange(TextTokenResolverImpl resolverImpl, string tokenId)
		{
            m_tokens[tokenId].RemoveListener(resolverImpl);
		}
		
		/// <summary>
		/// A weak entry is added only if the resolver is not listed yet, so repeated subscriptions
		/// never duplicate notices; collected entries are pruned afterwards.
		/// </summary>
		protected void SubcribeOnTokenAdded(TextTokenResolverImpl resolverImpl)
		{
			lock(this)
			{
				// Remove dead refrences
				if (FindListenerIndex(resolverImpl) < 0)
					m_TokensAddedListeners.Add(new System.WeakReference(resolverImpl, false));
				
				RemoveDeadListeners();
			}
		}
		
		protected void UnsubcribeOnTokenAdded(TextTokenResolverImpl resolverImpl)
		{
			lock(this)
			{
				int RelIndex = FindListenerIndex(resolverImpl);
				if (RelIndex >= 0)
					m_TokensAddedListeners.RemoveAt(RelIndex);

				RemoveDeadListeners();	
			}
		}

		private int FindListenerIndex(TextTokenResolverImpl tokenResolver)
		{
			for(int i = 0; i < m_TokensAddedListeners.Count; ++i)
			{
				if (m_TokensAddedListeners[i].IsAlive && m_TokensAddedListeners[i].Target == tokenResolver)
					return i;
			}
			
			return -1;
		}

		/// <summary>
		/// RemoveAt shifts the next entry into the current slot, which is why i advances only past
		/// a live entry.
		/// </summary>
		private void RemoveDeadListeners()
		{
			int i = 0;
			while (i < m_TokensAddedListeners.Count) 
			{
				if (m_TokensAddedListeners[i].IsAlive)
					++i;
				else
					m_TokensAddedListeners.RemoveAt(i);
			}
		}

        protected ICollection<string> TokensCollection { get { return m_tokens.Keys; } }
        protected bool HasToken(string tokenId) { return m_tokens.ContainsKey(tokenId); }
        /// <summary>
        /// Returns the stored object, a plain value or a wrapper; resolvers turn it into text
        /// through ToString.
        /// </summary>
        protected object GetTokenValue(string tokenId) { return m_tokens[tokenId].GetValue(); }
		#endregion

        #region Token storage and wrapper

        /// <summary>
        /// One token's current value and the resolvers to tell when it changes or disappears. A
        /// resolver is listed once however many times the token occurs in its string, and it
        /// handles every occurrence itself.
        /// </summary>
        class TokenDataStorage
        {
		    string m_tokenId;
            object m_value;

            List<System.WeakReference> m_paramChangedListeners = new List<System.WeakReference>();

            public TokenDataStorage(string tokenId, object value)
            {
                m_tokenId = tokenId;
                m_value = value;
            }

            public string TokenId { get { return m_tokenId; } }
            public object GetValue() { return m_value; }

            /// <summary>
            /// Stores and broadcasts without comparing to the old value, so setting an equal value
            /// still notifies.
            /// </summary>
            public void SetValue(TextTokenManager provider, object value) 
            {
                m_value = value;
                CallListeners(value, provider);
            }

            public void ValueResultUpdated(TextTokenManager provider) 
            {
                CallListeners(m_value, provider);
            }

            public void AddListener(TextTokenResolverImpl tokenResolver)
		    {
			    lock(this)
			    {
				    // Remove dead refrences
				    if (ContainsListener(tokenResolver) == false)
					    m_paramChangedListeners.Add(new System.WeakReference(tokenResolver, false));
				
				    RemoveDeadRefrences();
			    }
		    }

		    public void RemoveListener(TextTokenResolverImpl tokenResolver)
		    {
                lock (this)
                {
                    int RelIndex = FindListener(tokenResolver);
                    if (RelIndex >= 0)
                        m_paramChangedListeners.RemoveAt(RelIndex);

                    RemoveDeadRefrences();
                }
		    }

            private bool ContainsListener(TextTokenResolverImpl tokenResolver)
		    {
			    foreach (System.WeakReference WeakRef in m_paramChangedListeners)
			    {
				    if (WeakRef.IsAlive && WeakRef.Target == tokenResolver)
					    return true;
			    }
			
			    return false;
		    }
		
		    private int FindListener(TextTokenResolverImpl tokenResolver)
		    {
                for (int i = 0; i < m_paramChangedListeners.Count; ++i)
                {
                    if (m_paramChangedListeners[i].IsAlive && m_paramChangedListeners[i].Target == tokenResolver)
					    return i;
                }
			
			    return -1;
		    }

            private void RemoveDeadRefrences()
		    {
			    int i = 0;
			    while (i < m_paramChangedListeners.Count)
			    {
				    if(m_paramChangedListeners[i].IsAlive)
					    ++i;
				    else
					    m_paramChangedListeners.RemoveAt(i);
			    }
		    }
            
            /// <summary>
            /// Delivers the value to each live resolver under this storage's lock and drops
            /// collected entries in the same pass.
            /// </summary>
            private void CallListeners(object value, TextTokenManager provider)
            {
                lock (this)
                {
                    int i = 0;
                    while (i < m_paramChangedListeners.Count)
                    {
                        TextTokenResolverImpl tokenResolver = m_paramChangedListeners[i].Target as TextTokenResolverImpl;
                        if (tokenResolver != null)
                        {
                            tokenResolver.TokenChanged(provider, m_tokenId, value);
                            ++i;
                        }
                        else
                        {
                            m_paramChangedListeners.RemoveAt(i);
                        }
                    }
                }
            }

            /// <summary>
            /// This loop uses foreach, so a handler must not change this token's own listener list.
            /// A resolver falling back to the global manager subscribes to a different storage.
            /// </summary>
            public void CallListenersOnRemove(TextTokenManager provider)
            {
                foreach (System.WeakReference WRef in m_paramChangedListeners)
                {
                    TextTokenResolverImpl tokenResolver = WRef.Target as TextTokenResolverImpl;
                    if (tokenResolver != null)
                    {
                        tokenResolver.TokenRemoved(provider, m_tokenId);
                    }
                }
            }
        }

        /// <summary>
        /// Token value that stands in for a TextTokenDataProvider entry. It subscribes to that
        /// provider's change notice for its id, forwards notices to the manager, and renders by
        /// asking the provider for current text.
        /// </summary>
        private class TokenDataWrapper
        {
            System.WeakReference m_managerWeak;
            TokenIdValueDescriptor m_valueDescriptor;
            TextTokenDataProvider m_tokenDataProvider;

            public TokenDataWrapper(TextTokenManager manager, TokenIdValueDescriptor valueDescriptor)
            {
                // The manager is held weakly, so the provider's subscription, which references
                // this wrapper, does not keep the manager alive.
                m_managerWeak = new System.WeakReference(manager, false);
                m_valueDescriptor = valueDescriptor;
                m_tokenDataProvider = (TextTokenDataProvider)valueDescriptor.tokenValue;
                m_tokenDataProvider.SubscribeOnTokenChanged(OnTokenChanged, valueDescriptor.tokenId);
            }

            /// <summary>
            /// Undoes the constructor's subscription and drops its references. The manager calls it
            /// when a wrapper value is replaced or removed, and on finalization.
            /// </summary>
            public void Destroy()
            {
                m_tokenDataProvider.UnsubscribeOnTokenChanged(OnTokenChanged, m_valueDescriptor.tokenId);
                m_tokenDataProvider = null;
                m_valueDescriptor = null;
                m_managerWeak = null;
            }

            /// <summary>
            /// If the manager has been collected, the notice is ignored.
            /// </summary>
            void OnTokenChanged(string tokenId)
            {
                TextTokenManager manager = (TextTokenManager)m_managerWeak.Target;
                if (manager != null)
                    manager.TokenValueChanged(tokenId);
            }

            /// <summary>
            /// Text is fetched on each call, so any rebuild of a resolver's output picks up the
            /// provider's latest value.
            /// </summary>
            public override string ToString()
            {
                return m_tokenDataProvider.GetTokenValue(m_valueDescriptor.tokenId);
            }
        }
        #endregion

		#region Runtime objects
        /// <summary>
        /// Resolves one input string against a local and a global manager, either of which may be
        /// null, and keeps the result current as tokens change.
        /// </summary>
        protected class TextTokenResolverImpl : TextTokenResolver
		{
			#region Parced list element
            /// <summary>
            /// One contiguous slice of the input: either a token bound to a provider or plain text
            /// with a null provider. Both indices are inclusive.
            /// </summary>
            class ParsedListElement : System.IComparable<ParsedListElement>
			{
				string				m_srcString;
				TextTokenManager	m_provider;
				
				int					m_srcFirstIndex;
				int					m_srcLastIndex;
				
				object				m_value;
				string				m_subString;
				
				public ParsedListElement(TextTokenManager provider, string srcString, int firstIndex, int lasIndex)
				{
					m_provider 		= provider;
					m_srcString 	= srcString;
					m_srcFirstIndex = firstIndex;
					m_srcLastIndex	= lasIndex;
					// Because the end is inclusive the length is last - first + 1. For example, a
					// four-character token at index 3 has last 6 and takes Substring(3, 4).
					m_subString		= m_srcString.Substring(m_srcFirstIndex, m_srcLastIndex - m_srcFirstIndex + 1);
				}
				
				public int		StartIndex 	{ get { return m_srcFirstIndex; } }
				public int 		EndIndex 	{ get { return m_srcLastIndex; } }
				
				public TextTokenManager Provider
				{
					get { return m_provider; }
					set { m_provider = value; }
				}
				
				/// <summary>
				/// Orders by start index only, so List.Sort leaves slices that share a start in no
				/// defined order.
				/// </summary>
				public int CompareTo(ParsedListElement other)
				{
					return m_srcFirstIndex - other.m_srcFirstIndex;
				}
				
				public string Substring
				{
					get { return m_subString; }
				}
				
				public object	Value
				{
					get { return m_value; }
					set { m_value = value; }
				}
				
				/// <summary>
				/// An unbound slice renders its source text, so a token with no provider shows its
				/// own id.
				/// </summary>
				public string StringValue()
				{
					if (m_value != null)
						return m_value.ToString();
					return m_subString;	
				}
			}
			#endregion			

			string					m_inputString;
			string					m_processedString;
			TextTokenManager		m_localProvider;
			TextTokenManager		m_globalProvider;
			List<ParsedListElement>	parsedList;
				
			public TextTokenResolverImpl(TextTokenManager provider, TextTokenManager globalProvider, string inputString)
			{
				m_inputString 	= inputString;
				
				m_localProvider = provider;
				// Unity's boolean test treats a destroyed manager like null, so only live managers
				// get the add subscription.
				if (m_localProvider)
					m_localProvider.SubcribeOnTokenAdded(this);
				
				m_globalProvider = globalProvider;
				if (m_globalProvider)
					m_globalProvider.SubcribeOnTokenAdded(this);
				
				ReparceString(false);
			}
			
			private void ReparceString(bool callStringObserver)
			{
				// Unsubscribe & erase old data
				if (parsedList != null)
				{
					// Old bindings are unsubscribed before the list is replaced, so storages stop
					// notifying this resolver about slices that no longer exist.
					foreach (ParsedListElement element in parsedList)
					{
						if (element.Provider != null)
							element.Provider.UnsubcribeOnTokenChange(this, element.Substring);
					}
				}
				
				parsedList = new List<ParsedListElement>();
				// Reparce string
				if (m_inputString.Length == 0)
				{
					// An empty input gives an empty result and no slices, so any later add notice
					// leads to a full reparse.
					m_processedString = string.Empty;
					if (callStringObserver)
						CallStringEvent(m_processedString);
					
					return;
				}
				
				List<ParsedListElement> tokenList = new List<ParsedListElement>();
				
				// Global token
				Dictionary<string, TextTokenManager> localList = new Dictionary<string, TextTokenManager>();
				// Global ids are gathered first and local ids then overwrite them, so an id
				// defined in both managers binds to the local one.
				if (m_globalProvider != null)
				{
					foreach (string token in m_globalProvider.TokensCollection)
					{
						localList.Add(token, m_globalProvider);
					}				
				}
				
				if (m_localProvider != null)
				{
					// Local token
					foreach(string token in m_localProvider.TokensCollection)
					{
						localList[token] = m_localProvider;
					}				
				}
				
				foreach(KeyValuePair<string, TextTokenManager> keyValPair in localList)
				{
					// The next search starts after the current match's end, so matches of one id
					// never overlap. For example, in "aaa" the id "aa" is found only at 0.
					int indexOf = m_inputString.IndexOf(keyValPair.Key);
					while(indexOf >= 0)
					{
						int LastIndex = indexOf + keyValPair.Key.Length - 1;
						ParsedListElement element = new ParsedListElement(keyValPair.Value, m_inputString, indexOf, LastIndex);
						
						tokenList.Add(element);
						
						indexOf = m_inputString.IndexOf(keyValPair.Key, LastIndex + 1);
					}	
				}
				
				// Overlapping matches are thinned after sorting: when two start together the
				// longer survives, otherwise the later start is dropped. For example, "AB" and
				// "ABC" both at 0 keep "ABC", while "AB" at 0 and "BC" at 1 keep "AB".
				tokenList.Sort();
				// k advances only when nothing was removed, since a removal brings a new pair into
				// positions k-1 and k.
				int k = 1;
				while (k < tokenList.Count)
				{
					if (tokenList[k].StartIndex <= tokenList[k - 1].EndIndex)
					{
						if (tokenList[k].StartIndex == tokenList[k - 1].StartIndex && tokenList[k].EndIndex > tokenList[k - 1].EndIndex)
							tokenList.RemoveAt(k - 1);
						else
							tokenList.RemoveAt(k);
					}
					else
						++k;
				}
				// Find not processed regions
				if (tokenList.Count == 0)
				{
					m_processedString = m_inputString;
				}
				else
				{
					// Plain text before the first token, between neighbouring tokens and after the
					// last one becomes slices with no provider, so every input character lands in
					// exactly one slice.
					if (tokenList[0].StartIndex > 0)
					{
						ParsedListElement element = new ParsedListElement(null, m_inputString, 0, tokenList[0].StartIndex - 1);
						parsedList.Add(element);
					}
					
					for (int i = 0; i < tokenList.Count; ++i)
					{
						parsedList.Add(tokenList[i]);
						if (i < (tokenList.Count - 1))
						{
							if (tokenList[i].EndIndex + 1 < tokenList[i + 1].StartIndex)
							{
								ParsedListElement element = new ParsedListElement(null, m_inputString, tokenList[i].EndIndex + 1, tokenList[i + 1].StartIndex - 1);
								parsedList.Add(element);
							}
						}
						else
						{
							if (tokenList[i].EndIndex + 1 < m_inputString.Length)
							{
								ParsedListElement element = new ParsedListElement(null, m_inputString, tokenList[i].EndIndex + 1, m_inputString.Length - 1);
								parsedList.Add(element);	
							}	
						}
					}
					
					// init element
					foreach(ParsedListElement element in parsedList)
					{	
						// Only token slices read a value and subscribe for changes; plain slices
						// keep a null value and render their text.
						if(element.Provider != null)
                        {
                            element.Value = element.Provider.GetTokenValue(element.Substring);
                            element.Provider.SubcribeOnTokenChange(this, element.Substring);
                        }
					}
					
					// Obtain result string
					BuildOutString();
				}
				
				if (callStringObserver)	
					CallStringEvent(m_processedString);
			}
			
			private void BuildOutString()
			{
				StringBuilder strBuilder = new StringBuilder();
				foreach(ParsedListElement element in parsedList)
				{
					strBuilder.Append(element.StringValue());
				}
				
				m_processedString = strBuilder.ToString();
			}
            
            /// <summary>
            /// After each matching slice is updated, the output is rebuilt and the event raised. A
            /// slice with the same id bound to the other manager is left alone.
            /// </summary>
            public void TokenChanged(TextTokenManager provider, string tokenId, object value)
            {
                foreach (ParsedListElement element in parsedList)
                {
                    if (element.Provider == provider && element.Substring == tokenId)
                    {
                        element.Value = value;
                        BuildOutString();
                        CallStringEvent(m_processedString);

                    }
                }
            }

            /// <summary>
            /// A slice losing its local binding falls back to the global manager when that manager
            /// has the id; otherwise it becomes plain and shows the id text. One rebuild and one
            /// event then cover all affected slices.
            /// </summary>
            public void TokenRemoved(TextTokenManager provider, string tokenId)
            {
                bool valuesChanged = false;
                foreach (ParsedListElement element in parsedList)
                {
                    if (element.Provider == provider && element.Substring == tokenId)
                    {
                        if (provider == m_localProvider && m_globalProvider != null && m_globalProvider.HasToken(tokenId) == true)
                        {
                            element.Provider = m_globalProvider;
                            element.Value = element.Provider.GetTokenValue(tokenId);
                            element.Provider.SubcribeOnTokenChange(this, tokenId);
                            valuesChanged = true;
                        }
                        else
                        {
                            element.Provider = null;
                            element.Value = null;
                            valuesChanged = true;
                        }
                    }
                }

                if (valuesChanged)
                {
                    BuildOutString();
                    CallStringEvent(m_processedString);
                }
            }
            /// <summary>
            /// Returns false on every path. A slice whose text equals the id, such as one left
            /// plain by a removal, is bound if unbound or moved from the global to the local
            /// manager, and the output is rebuilt only if a binding changed. If no slice matches,
            /// the id may sit inside plain text, so the whole string is reparsed and the event
            /// raised.
            /// </summary>
            public bool TokenAdded(TextTokenManager provider, string tokenId, object tokenValue)
			{
				bool	containsUndefinedToken = false, valueChanged = false;
				foreach (ParsedListElement element in parsedList)
				{
					if (element.Substring == tokenId)
                    {
                        containsUndefinedToken = true;
                        if (element.Provider == null)
						{
                            element.Provider = provider;
							element.Value    = provider.GetTokenValue(tokenId);
							provider.SubcribeOnTokenChange(this, tokenId);
							valueChanged =  true;
						}
						else if (element.Provider == m_globalProvider && provider == m_localProvider)
                        {
							element.Provider = provider;
							element.Value    = provider.GetTokenValue(tokenId);
							provider.SubcribeOnTokenChange(this, tokenId);
							valueChanged =  true;        
                        }
					}
				}

                if (containsUndefinedToken)
                {
                    if (valueChanged)
                    {
                        BuildOutString();
                        CallStringEvent(m_processedString);
                    }
                }
                else
                {
                    ReparceString(true);    
                }
				
				return false;
			}

			public override string GetProcessedString()
			{
				return m_processedString;
			}
			
			public override string GetOriginalString()
			{
				return m_inputString;
			}
		}
		#endregion
	}
}
