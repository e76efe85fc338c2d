using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

using TextUtils;
using Network.ClientEngine;

/// <summary>
/// Контроллер карточки отрисовываемой в HUD.
/// </summary>
public class HudCardController : MonoBehaviour {
	public enum CardType
	{
		Full, // Карты отобаржаемые на сдаче и по центру
		Cut // Мелкие карты
	};
	// Цвета текста для каждого типа карт
	private static Color[] s_textColors = {
		new Color( 0.35686275f, 1f, 0.9019608f ),
		new Color (1f, 1f ,1f),
		new Color( 1f, 0.8627451f, 0.03529412f),
		new Color( 1f, 0.47843137f, 0.8117647f )
	};

	private float doubleClickTimeout = .3f; // 300 ms
	[SerializeField]
	private Image cardImage; // Картинка карточки.
	[SerializeField]
	private Image frameNovice; // Фрейм карты.
	[SerializeField]
	private Image frameVeteran; // Фрейм карты.
	[SerializeField]
	private Image frameLeader; // Фрейм карты.
	[SerializeField]
	private Image frameElite; // Фрейм карты.
	[SerializeField]
	private Image imagePhase1; // Иконка фазы.
	[SerializeField]
	private Image imagePhase2; // Иконка фазы.
	[SerializeField]
	private Image imagePhase3; // Иконка фазы.
	[SerializeField]
	private Text costText; // Цена карты.
	[SerializeField]
	private TextLocalization nameText; // Название карты.
	[SerializeField]
	private TextLocalization descriptionText; // Описание карты.
	[SerializeField]
	private TextTokenManager descrTokenMngr; // Менеджер токенов карты.
	// Наименования типов карт
	private static string[] s_typeTextIDs = {"ID_CARD_COMMAND", "ID_CARD_STRIKE", "ID_CARD_REINFORCEMENT"};
	[SerializeField]
	private TextLocalization typeText; // Наименование типа карты.

	[SerializeField]
	private GlobalEvents clickEvent; // Имя события для генерации по клиу на карту.
	[SerializeField]
	private GlobalEvents doubleClickEvent; // Имя события для генерации по двойному клику на карту.

	private Image inputMask;
	private float dragDelay = 15f;

	//Container with all drop zones
	public GameObject ZonePanel;
	public CardType cardType;
	protected CardDescription cardDescriptor;
	private float prevClickTime = -1;
	public bool m_inUse;
	bool isGameMode = true;
	bool forceDrag = false;
	UISwipeController controller;
	PointerEventData ped;

	void Awake()
	{
		inputMask = GetComponent<Image>();
	}

	// Use this for initialization
	void Start()
	{
		controller = transform.parent.GetComponent<UISwipeController>();
	}

	// HACK: Этот метод здесь сушествует для анимации иконок,
	// которые должны брать размер выабранной карты.
	public CardDescription Description {get {return cardDescriptor;}}

	public string cardId {get {return cardDescriptor.id;}}

	/// <summary>
	/// Эмитулирует полное заполнение карты на основе переданного дескриптора.
	/// </summary>
	/// <param name="cardDescriptor">Дескриптор карты.</param>
	public virtual void SetCard(CardDescription cardDescriptor)
	{
		this.cardDescriptor = cardDescriptor;
		SetFrame();
		SetPhase();
		cardImage.sprite = cardDescriptor.bigSprite;
		costText.text = cardDescriptor.cost.ToString();
		if(nameText != null)
			nameText.TextID = cardDescriptor.cardNameId;
		if(descriptionText != null)
		{
			descriptionText.TextID = cardDescriptor.textId;
			Dictionary<string, object> tokens = cardDescriptor.tokens;
			if( tokens != null )
			{
				foreach( string token in tokens.Keys )
				{
					descrTokenMngr.SetToken( token, tokens[token]);
				}
			}
		}
		SetType(); 
	}

	void Update()
	{
		if( isGameMode )
		{
			// A pending single click fires only once the timeout passes with no second click, so
			// with 0.3 s a click at t=1.0 is sent on the first frame after t=1.3.
			if( ( prevClickTime >= 0 ) && ( Time.time > prevClickTime + doubleClickTimeout ) )
			{
				// Было обнаружено отложенное срабатывание клика
				if( clickEvent != GlobalEvents.None )
					EventManager.SendEvent( clickEvent, gameObject );
				// Resetting to -1 marks "no pending click"; any value of 0 or more means a first
				// click is waiting.
				prevClickTime = -1;
			}
			if( forceDrag )
			{
				// Принудительный старт драг
				UpdateManualDrag();
			}
		}
	}

	/// <summary>
	/// Ивент по клику на карту.
	/// </summary>
	public void OnClick()
	{
		if( isGameMode )
		{
			// With no double-click event the click is sent at once, with no delay.
			if( doubleClickEvent == GlobalEvents.None )
			{
				// отсутствует событие двойного клика - отрабатываем сразу
				if( clickEvent != GlobalEvents.None )
					EventManager.SendEvent(clickEvent, gameObject);
			}
			else
			{
				// отложенный вызов клика
				if( prevClickTime < 0 )
				{
					// The first click only records its time; Update sends it later unless a second
					// click arrives first.
					prevClickTime = Time.time;
				}
				else
				{
					// A second click inside the timeout sends only the double-click event, and the
					// pending single click is dropped.
					EventManager.SendEvent( doubleClickEvent, gameObject );
					prevClickTime = -1;
				}
			}
		}
	}

	public PointerEventData GetPointerData()
	{
		return ped;
	}

	/// <summary>
	/// Ивент при нажатии на карту.
	/// </summary>
	public void OnPointerDown( BaseEventData data)
	{
		// The last pointer data is kept so GetPointerData can return it; it is null until the
		// first press.
		ped = data as PointerEventData;
		// This fires the click on press as well as in OnClick, so a card with no double-click
		// event can send its click twice per tap.
		if( ( isGameMode ) && ( doubleClickEvent == GlobalEvents.None ) && ( clickEvent != GlobalEvents.None ) )
		{
			// отсутствует событие двойного клика - отрабатываем сразу
			EventManager.SendEvent( clickEvent, gameObject );
		}
	}

	/// <summary>
	/// Ивент при поднимании указателя над картой.
	/// </summary>
	public void OnPointerUp( BaseEventData data)
	{
	}

	private int updateCntr;
	bool manualDragDetect = false;

	/// <summary>
	/// Установка режима принудительного драга.
	/// Событие драга будет вызвано на ближайший фрейм.
	/// Позиция для Drag Point определится автоматически на основе текушей позиции курсора
	/// </summary>
	public void SetForceDragMode( )
	{
		forceDrag    = true;
		// The countdown of 2 means begin-drag fires on the second Update after this call, not on
		// the same frame.
		updateCntr   = 2;
		manualDragDetect = false;
	}

	/// <summary>
	/// Проверка режима форсированного драга виджета.
	/// </summary>
	private void UpdateManualDrag()
	{
		// The counter drops only while begin-drag has not fired yet, so it stays at 0 for the rest
		// of the drag.
		if( forceDrag )
		{
			if( !manualDragDetect )
				updateCntr--;
		}
		if( updateCntr == 0  )
		{
			Vector2 dragPoint = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
			// The drag goes on while the left button is held. Releasing it sends end-drag and
			// leaves force mode.
			if( Input.GetMouseButton( MouseController.MOUSE_LEFT_BUTTON_ID ) )
			{
				// Имитируем бегин драг
				if( !manualDragDetect )
				{
					ManualBeginDrag( dragPoint );
					manualDragDetect = true;
				}
				// Имитируем drag
				ManualDrag( dragPoint );
			}
			else
			{
				// Завершение драга
				ManualEndDrag( dragPoint );
				forceDrag = false;
			}
		}
	}

	/// <summary>
	/// Обработка начала ручного драга карты.
	/// </summary>
	/// <param name="position">Позиция регистрации драга.</param>
	public void ManualBeginDrag( Vector2 position )
	{
		// The begin event gets fresh pointer data with the press position set to the current
		// cursor, so the drag starts where the cursor is.
		PointerEventData ped = new PointerEventData( EventSystem.current );
		ped.position = position;
		ped.pressPosition = position;
		ExecuteEvents.Execute<IBeginDragHandler>( gameObject,
												  ped,
												  ExecuteEvents.beginDragHandler );
	}

	/// <summary>
	/// Обработка продолжения ручного драга карты.
	/// </summary>
	/// <param name="position">Позиция драга.</param>
	public void ManualDrag( Vector2 position )
	{
		PointerEventData ped = new PointerEventData(EventSystem.current);
		ped.position = position;
		ExecuteEvents.Execute<IDragHandler>( gameObject,
											 ped,
											 ExecuteEvents.dragHandler );
	}

	/// <summary>
	/// Обработка окончания ручного драга карты.
	/// </summary>
	/// <param name="position">Завершающая позиция драга.</param>
	public void ManualEndDrag( Vector2 position )
	{
		PointerEventData ped = new PointerEventData(EventSystem.current);
		ped.position = position;
		ExecuteEvents.Execute<IEndDragHandler>( gameObject,
												ped,
												ExecuteEvents.endDragHandler);
	}

	/// <summary>
	/// Drag events are passed on to the parent's swipe controller so the hand still scrolls while a
	/// card is dragged; they are ignored when the parent has none.
	/// </summary>
	public void onBeginDrag( BaseEventData data )
	{
		if( controller != null )
			ExecuteEvents.Execute<IBeginDragHandler>( controller.gameObject, data, ExecuteEvents.beginDragHandler);
	}

	public void onDrag( BaseEventData data )
	{
		if( controller != null )
			ExecuteEvents.Execute<IDragHandler>( controller.gameObject, data, ExecuteEvents.dragHandler);
	}

	public void onEndDrag( BaseEventData data )
	{
		if( controller != null )
			ExecuteEvents.Execute<IEndDragHandler>( controller.gameObject, data, ExecuteEvents.endDragHandler);
	}

	/// <summary>
	/// Делает карту не драггабельной.
	/// </summary>
	public void SetUndragMode()
	{
		// Unlike DisableDrag, this also turns off the DragMe component, and EnableDrag does not
		// turn it back on.
		isGameMode = false;
		var dragControl = gameObject.GetComponent<DragMe>();
		if( dragControl != null )
			dragControl.SetDisabled( true );
	}

	/// <summary>
	/// Разрешает драг карты.
	/// </summary>
	public void EnableDrag()
	{
		isGameMode = true;
	}

	public void DisableDrag()
	{
		isGameMode = false;
	}

	// костыль для клиента, чтобы обратно вернуть рисование стенок карточек
	private Material CreateMaterial(string _shader, string _name)
	{
		Shader shader = Shader.Find( _shader );

		return new Material( shader )
		{
			hideFlags = HideFlags.DontSave,
			name = _name
		};
	}
	/// <summary>
	/// These materials are static and created lazily on first use, so every card shares one
	/// instance of each.
	/// </summary>
	private static Material DefaultMaterial = null;
	private static Material GrayscaleMaterial = null;
	private static Material DefaultTextMaterial = null;
	private static Material GrayscaleTextMaterial = null;

	public void SetGrayscaleMode( bool mode )
	{
		if( inputMask != null )
		{
			// Greyed-out cards turn off their own Image, which is used as the input mask.
			inputMask.enabled = !mode;
		}
		#region Костыль для клиента - с матерниалами
		if( GrayscaleMaterial == null )
		{
			GrayscaleMaterial = CreateMaterial("hero_shader/ui/ui_grayscale", "Default UI Material (gs)");
		}
		if(  DefaultMaterial == null )
		{
			DefaultMaterial = CreateMaterial( "UI/Default", "Default UI Material" );
		}
		if( GrayscaleTextMaterial == null )
		{
			GrayscaleTextMaterial = CreateMaterial("hero_shader/ui/ui_default_font_grayscale", "Default UI Text Material (gs)");
		}
		if(  DefaultTextMaterial == null )
		{
			DefaultTextMaterial = CreateMaterial( "UI/Default Font", "Default UI Text Material" );
		}
		#endregion

		Image[] images = gameObject.GetComponentsInChildren<Image>();
		if( images != null )
		{
			foreach( Image image in images )
			{
				image.material = mode ? GrayscaleMaterial : DefaultMaterial;
				// SetAllDirty is needed so the graphic rebuilds with the new material.
				image.SetAllDirty();
;			}
		}

		Text[] texts = gameObject.GetComponentsInChildren<Text>();
		if( texts != null )
		{
			foreach( Text text in texts )
			{
				text.material = mode ? GrayscaleTextMaterial : DefaultTextMaterial;
				text.SetAllDirty();
			}
		}
	}

	/// <summary>
	/// Устанавливает карте режим визуализации.
	/// </summary>
	/// <param name="visible">Видимость карты.</param>
	public void SetVisible(bool visible)
	{
		// Only the children are toggled. The card object itself stays active, so Update and event
		// handling keep running.
		for (int i = 0, n = this.gameObject.transform.childCount; i < n; ++i)
		{
			Transform child = this.gameObject.transform.GetChild(i);
			child.gameObject.SetActive(visible);
		}
	}

	private void SetType()
	{
		if( typeText != null )
			typeText.TextID = s_typeTextIDs[(int)cardDescriptor.cardType];
	}

	private void SetFrame()
	{
		frameNovice.gameObject.SetActive( false );
		frameVeteran.gameObject.SetActive( false );
		frameLeader.gameObject.SetActive( false );
		frameElite.gameObject.SetActive( false );
		// A rarity outside the four cases shows no frame and leaves the text white.
		Color color = Color.white;
		switch( cardDescriptor.rarity )
		{
		case CardDescription.Rarity.Novice:
			frameNovice.gameObject.SetActive( true );
			color = s_textColors[0];
			break;
		case CardDescription.Rarity.Veteran:
			frameVeteran.gameObject.SetActive( true );
			color = s_textColors[1];
			break;
		case CardDescription.Rarity.Leader:
			frameLeader.gameObject.SetActive( true );
			color = s_textColors[2];
			break;
		case CardDescription.Rarity.Elite:
			frameElite.gameObject.SetActive( true );
			color = s_textColors[3];
			break;
		}
		imagePhase1.color = color;
		imagePhase2.color = color;
		imagePhase3.color = color;
		costText.GetComponent<Text>().color = color;
		// nameText is optional here, as in SetCard.
		if( nameText != null )
			nameText.GetComponent<Text>().color = color;
		if( typeText != null )
			typeText.GetComponent<Text>().color = color;
	}

	private void SetPhase()
	{
		imagePhase1.gameObject.SetActive( false );
		imagePhase2.gameObject.SetActive( false );
		imagePhase3.gameObject.SetActive( false );
		// Any phase other than 1, 2 or 3 shows no phase icon.
		switch( cardDescriptor.phase )
		{
		case 1:
			imagePhase1.gameObject.SetActive( true );
			break;
		case 2:
			imagePhase2.gameObject.SetActive( true );
			break;
		case 3:
			imagePhase3.gameObject.SetActive( true );
			break;
		}
	}
}
