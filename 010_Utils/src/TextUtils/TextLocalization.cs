/*
 * Unity component that shows a localized string on the TextMesh or UI Text of its GameObject and
 * keeps it current. On first initialization it takes the string id from the text typed in the
 * editor, or uses an empty id, subscribes to the LocalizationManager's language changes and writes
 * the translated text. Unless disabled, the text goes through a token resolver from a local or
 * global TextTokenManager, and the resolver's later updates are written straight to the component.
 * On a language change the string is looked up again and the font switches to fallbackFont for
 * listed languages, or back to the component's original font.
 */
using UnityEngine;
using System.Linq;
using TextUtils;
using UnityEngine.UI;

namespace TextUtils
{
    public class TextLocalization : MonoBehaviour
    {
        /// <summary>
        /// Lets the rest of the class write text and fonts without knowing which text component is
        /// present.
        /// </summary>
        protected interface StringSetter
        {
            void   SetText(string text);
            string GetText();
            void   UpdateFont(Font font);
            Font   GetDefaultFont();
        }

        protected class TextMeshSetter : TextLocalization.StringSetter
        {
            protected TextMesh textMesh;
            private Font defaultFont;

            public TextMeshSetter(TextMesh textMesh)
            {
                this.textMesh = textMesh;
                // Captured once at construction so that later font swaps can be undone through
                // GetDefaultFont.
                this.defaultFont = textMesh.font;
            }

            void StringSetter.SetText(string text)
            {
                this.textMesh.text = text;
            }

            string StringSetter.GetText()
            {
                return this.textMesh.text;
            }

            public void UpdateFont(Font font)
            {
                textMesh.font = font;
            }

            public Font GetDefaultFont()
            {
                return this.defaultFont;
            }
        }

        protected class UITextSetter : TextLocalization.StringSetter
        {
            protected Text uiText;
            private Font defaultFont;

            public UITextSetter(Text uiText)
            {
                this.uiText = uiText;
                this.defaultFont = uiText.font;
            }

            void StringSetter.SetText(string text)
            {
                this.uiText.text = text;
            }

            string StringSetter.GetText()
            {
                return this.uiText.text;
            }

            public void UpdateFont(Font font)
            {
                this.uiText.font = font;
            }

            public Font GetDefaultFont()
            {
                return this.defaultFont;
            }
        }

    
        [SerializeField]
        private bool doNotResolveTokens = false;
        /// <summary>
        /// When false, an unset id becomes empty, which GetString answers with empty text, instead
        /// of reading the editor text.
        /// </summary>
        [SerializeField]
        private bool hasTextId = true;
        /// <summary>
        /// Any inspector value is replaced in Awake; Resources.Load gives null when no such font
        /// resource exists.
        /// </summary>
        [SerializeField]
        private Font fallbackFont = null;   //It will be assigned on Awake, reference to it is via resources

        /// <summary>
        /// Compared exactly, with case, against the language id; a match switches to fallbackFont.
        /// </summary>
        [SerializeField]
        private string[] fallbackLocalizations = { "tr", "ch", "ko", "jp" };

        /// <summary>
        /// Null until set through TextID or taken from the component's text in CheckIfInitialized.
        /// </summary>
        protected string stringID; 

        protected TextLocalization.StringSetter m_stringSetter;

        protected LocalizationManager.StringInfo m_stringInfo;
        protected TextTokenResolver m_tokenResolver;
        /// <summary>
        /// Text after token resolution, as last written to the component; null before any text is
        /// set.
        /// </summary>
        protected string m_finalStringValue = null;

        protected bool m_isInitialized = false;
        /// <summary>
        /// Kept so that OnDestroy can remove the same handler it added.
        /// </summary>
        protected LocalizationManager.LanguageChangedHandler eventHandlerDelegate;


        /// <summary>
        /// Runs from the manager's change event: looks up stringID again in the new language, then
        /// swaps the font.
        /// </summary>
        protected void OnLanguageChanged(string newLangId)
        {
            LocalizationManager.StringInfo stringInfo = LocalizationManager.Instance.GetString(stringID);
            this.SetNewText(stringInfo);

            UpdateFont(newLangId);
        }

        /// <summary>
        /// fontId is a language id. With the default list, "jp" selects fallbackFont and "en"
        /// restores the captured font.
        /// </summary>
        private void UpdateFont(string fontId)
        {
            if (fallbackLocalizations.Contains(fontId))
            {
                m_stringSetter.UpdateFont(fallbackFont);
            }
            else
            {
                m_stringSetter.UpdateFont(m_stringSetter.GetDefaultFont());
            }
        }

        /// <summary>
        /// Created lazily on first access, preferring TextMesh over UI Text. When neither component
        /// exists it stays null, and the search is repeated on the next access.
        /// </summary>
        protected StringSetter stringSetter
        {
            get
            {
                if (m_stringSetter == null)
                {
                    TextMesh textMesh = gameObject.GetComponent<TextMesh>();
                    Text uiText = null;
                    if (textMesh != null)
                    {
                        this.m_stringSetter = new TextMeshSetter(textMesh);
                    }
                    else if ((uiText = gameObject.GetComponent<Text>()) != null)
                    {
                        this.m_stringSetter = new UITextSetter(uiText);
                    }
                    else
                    {                        
                        DebugExtension.LogWarning("TextLocalizatro failed! Can't find any text component for object " + gameObject.name);
                    }
                }
                return this.m_stringSetter;
            }
        }

        /// <summary>
        /// Runs its setup once, from Start or from the TextID setter, whichever comes first.
        /// Without a text component it skips everything but still marks itself initialized, so it
        /// never retries.
        /// </summary>
        private void CheckIfInitialized()
        {
            if (m_isInitialized)
                return;

            if (this.stringSetter != null)
            {
                //Try to load string ID from text set in editor
                if (stringID == null)
                {
                    if (this.hasTextId)
                    {
                        // The text typed in the editor is used as the string id.
                        this.stringID = this.stringSetter.GetText();
                    }
                    else
                    {
                        this.stringID = string.Empty;
                    }
                }

                //Register notifications on language change
                this.eventHandlerDelegate = new LocalizationManager.LanguageChangedHandler(this.OnLanguageChanged);                

                LocalizationManager locManagerInstance = LocalizationManager.Instance;
                locManagerInstance.langugeChanged += this.eventHandlerDelegate;

                //Try to set initial string
                LocalizationManager.StringInfo strInfo = null;
                if (locManagerInstance != null)
                {
                    strInfo = locManagerInstance.GetString(stringID);
                }

                if (strInfo != null)
                {
                    SetNewText(strInfo);
                }
            }

            m_isInitialized = true;
        }

        /// <summary>
        /// Loads the font before Start, so the first UpdateFont call can use it.
        /// </summary>
        private void Awake()
        {
            this.fallbackFont = Resources.Load<Font>("arial-fallback");
        }

        private void Start()
        {
            CheckIfInitialized();

            // The current language once the manager has loaded its languages; before that, the
            // language it will start with.
            LocalizationManager locManagerInstance = LocalizationManager.Instance;
            UpdateFont(locManagerInstance.GetLanguagesCount() > 0 ? locManagerInstance.GetCurrentLanguageID() : locManagerInstance.GetStartLanguage());
        }

        /// <summary>
        /// Skips unsubscribing while IsQuiting is set, so Instance is not requested during
        /// shutdown.
        /// </summary>
        private void OnDestroy()
        {
            if (this.eventHandlerDelegate != null && !Singleton<LocalizationManager, SingletoPolicyCreate>.IsQuiting)
            {
                LocalizationManager locManagerInstance = LocalizationManager.Instance;
                if (locManagerInstance != null)
                {
                    locManagerInstance.langugeChanged -= this.eventHandlerDelegate;
                } 
            }
        }

        /// <summary>
        /// Setting trims the id, looks it up in the current language and shows it. Initialization
        /// runs first, so a later Start does not replace this id with the editor text.
        /// </summary>
        public string TextID
        {
            get
            {
                return stringID;
            }
            set
            {
                CheckIfInitialized();

                stringID = value.Trim();
                var stringInfo = LocalizationManager.Instance.GetString(stringID);
                SetNewText(stringInfo);
            }
        }

        public string stringValue
        {
            get
            {
                return this.m_finalStringValue;
            }
        }

        /// <summary>
        /// Detaches the previous token resolver before replacing it, so the old one can no longer
        /// overwrite the text. A TextTokenManager on the same GameObject takes precedence over the
        /// global one. With neither manager, or with doNotResolveTokens set, the raw translation is
        /// shown.
        /// </summary>
        private void SetNewText(LocalizationManager.StringInfo strInfo)
        {
            if(this.m_tokenResolver != null)
            {
                this.m_tokenResolver.onProcessedStringChanged -= OnTokenResolverStringChanged;
                this.m_tokenResolver = null;
            }

            this.m_stringInfo = strInfo;
            this.m_finalStringValue = this.m_stringInfo.stringValue;

            if (!this.doNotResolveTokens)
            {
                TextTokenManager tokenManager;
                TextTokenManager localTokenManager = gameObject.GetComponent<TextTokenManager>();
                if(localTokenManager)
                {
                    tokenManager = localTokenManager;
                }
                else
                {
                    tokenManager = TextTokenManager.GlobalInsance;
                }

                if(tokenManager != null)
                {
                    this.m_tokenResolver = tokenManager.ResolverForString( m_finalStringValue);
                    this.m_finalStringValue = this.m_tokenResolver.GetProcessedString();
                    this.m_tokenResolver.onProcessedStringChanged += OnTokenResolverStringChanged;
                }
            }

            stringSetter.SetText(m_finalStringValue);
        }

        /// <summary>
        /// Called by the resolver when a token's value changes; it writes the new text directly,
        /// without a new localization lookup.
        /// </summary>
        protected void OnTokenResolverStringChanged(string newStringValue)
        {
            this.m_finalStringValue = newStringValue;
            stringSetter.SetText(m_finalStringValue);
        }
    }
}
