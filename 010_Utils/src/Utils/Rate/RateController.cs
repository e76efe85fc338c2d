/*
 * Runs the rate dialog. Global events for a finished mission, a purchase or a rare card each check
 * that rating is still available and that every rule passes; if so, they raise the show count,
 * keep the event data along with a matching analytics callback, and schedule the dialog. Update
 * fires the dialog event once the delay has passed. OnRateClicked records the answer, runs the
 * stored callback and copies the show count into the player profile. The in-memory count is loaded
 * only by ReadFromRemoteConfiguration.
 */
using UnityEngine;

namespace Utils.Rate
{
	/// <summary>
	/// Класс RateController является основным классом - контроллером механизма "Оцени приложение". Он управляет работой UI диалога,
	/// вызывает аналитику и проверку правил отображения диалога. Правилами выступают компоненты RateRuleBase, унаследованные от главного класса,
	/// в классе правила описываются поля, необходимые для удобного описания условий срабатывания. Правила перечислены в поле aviabilityRules ректе.
	/// За сохранение значений отвечают классы, унаследованные от HCPlayerProfileComponent.
	/// </summary>
	[RequireComponent(typeof(RateAnalyticsHelper))]
	public class RateController : SingletonMonoBehaviour<RateController>, IRemoteConfigurationSeriazable
	{
		const string AVAILABLE_PP_KEY = "rate is available"; //указывает, будет ли диалог показан вообще. Если удалить PlayerProfile, диалог покажется еще раз.
		public const string SHOW_COUNT_PP_KEY = "rate show count";

		RateAnalyticsHelper analytics;

		[SerializeField]
		float showDialogDelay = 1.5f; // время, через которое будет выведен диалог

		[SerializeField]
		RateRuleBase[] aviabilityRules; // правила срабатывания, которые обязаны выдать true

		int _showCount;	// количество показов диалога. хранится в PlayerProfile, от последнего показа
		/// <summary>
		/// ShowRateDialog sets this flag and Update clears it, so each request fires the dialog
		/// event once.
		/// </summary>
		bool isShowDialog;
		float showDialogTime;
		/// <summary>
		/// The data and callback come from the latest trigger; a later trigger that arrives before
		/// the answer overwrites both.
		/// </summary>
		RateAnalyticsData _eventData;
		System.Action _onEventCallback;

		protected override void Awake ()
		{
			DontDestroyOnLoad(gameObject);

			analytics = GetComponent<RateAnalyticsHelper>();

			base.Awake();

			EventManager.Subsribe(GlobalEvents.OnRateAfterMission, OnRateAfterMission);
			EventManager.Subsribe(GlobalEvents.OnRateAfterPurchase, OnRateAfterPurchase);
			EventManager.Subsribe(GlobalEvents.OnRateAfterRareCard, OnRateAfterRareCard);
			EventManager.Subsribe(GlobalEvents.OnRateClicked, OnRateClicked);
		}
		
		protected override void OnDestroy ()
		{
			EventManager.Unsubsribe(GlobalEvents.OnRateAfterMission, OnRateAfterMission);
			EventManager.Unsubsribe(GlobalEvents.OnRateAfterPurchase, OnRateAfterPurchase);
			EventManager.Unsubsribe(GlobalEvents.OnRateAfterRareCard, OnRateAfterRareCard);
			EventManager.Unsubsribe(GlobalEvents.OnRateClicked, OnRateClicked);

			base.OnDestroy();
		}

		public bool Available {
			get
			{
				HCPlayerProfileRateStatus status = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileRateStatus>();
				// A missing stored value reads as available, while a missing profile component
				// reads as unavailable.
				return status != null && status.GetProperty(AVAILABLE_PP_KEY, true);
			}
			set
			{
				HCPlayerProfileRateStatus status = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileRateStatus>();
				if(status != null)
				{
					status.SetProperty(AVAILABLE_PP_KEY, value);
				}
			}
		}

		public int ShowCount
		{
			get
			{
				HCPlayerProfileRateStatus status = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileRateStatus>();
				if(status != null)
				{
					return status.GetProperty(SHOW_COUNT_PP_KEY, 0);
				}

				return -1;
			}

			set
			{
				HCPlayerProfileRateStatus status = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileRateStatus>();
				if(status != null)
				{
					status.SetProperty(SHOW_COUNT_PP_KEY, value);
				}
			}
		}

        void Update()
		{
			// Time.time must be strictly past the scheduled moment; a request at 10.0s with the
			// 1.5s delay shows the dialog on the first frame after 11.5s.
			if((Time.time > showDialogTime) && isShowDialog)
			{
				EventManager.SendEvent(GlobalEvents.UIShowRateDialog);
				isShowDialog = false;
			}
		}

		public void ShowRateDialog()
		{
			showDialogTime = Time.time + showDialogDelay;
			isShowDialog = true;
		}

		public void ShowNativeRateDialog()
		{
			HCSDKWrapper.Instance.ShowRateMe();
		}
	
	#region Rules
		bool CheckRules()
		{
			// Checking stops at the first failing rule, so later rules' Pass is not called; an
			// empty array passes.
			foreach(RateRuleBase aviableRule in aviabilityRules)
			{
				if(!aviableRule.Pass())
				{
					return false;
				}
			}
			
			return true;
		}
	#endregion

	#region Events
		void OnRateClicked(object data)
		{
			// data is unboxed as int, so the sender must pass a boxed int.
			RateState state = (RateState)(int)data;
			// Any answer except Later turns off further dialogs for this profile.
			if(state != RateState.Later)
			{
				Available = false;
			}

			_eventData.State = state;
			// An earlier trigger must have set the data and the callback; the callback sends the
			// analytics event and clears both.
			_onEventCallback();

			StoreToRemoteConfiguration();
		}

		void OnRateAfterMission(object data)
		{
			if(Available && CheckRules())
			{	
				// The mission event must carry a RateMissionAnalyticsData for the analytics
				// helper.
				RateAnalyticsData eventData = data as RateMissionAnalyticsData;
				// Because of the pre-increment, a _showCount of 0 gives the first dialog a
				// ShowCount of 1, which the helper treats as the first show.
				eventData.ShowCount = ++_showCount;
				_eventData = eventData;
				_onEventCallback = ProcessMissionCompletedCallback;
				ShowRateDialog();
			}
		}

		void OnRateAfterPurchase(object data)
		{
			if(Available && CheckRules())
			{
				RateAnalyticsData eventData = new RateAnalyticsData();
				eventData.ShowCount = ++_showCount;
				_eventData = eventData;
				_onEventCallback = ProcessPurchaseCompletedCallback;
				ShowRateDialog();
			}
		}

		void OnRateAfterRareCard(object data)
		{
			if(Available && CheckRules())
			{
				RateAnalyticsData eventData = new RateAnalyticsData();
				eventData.ShowCount = ++_showCount;
				_eventData = eventData;
				_onEventCallback = ProcessRareCardOpenedCallback;
				ShowRateDialog();
			}
		}

		void ProcessMissionCompletedCallback()
		{
			analytics.MissionCompleted(_eventData);
			_eventData = null;
			_onEventCallback = null;
		}

		void ProcessPurchaseCompletedCallback()
		{
			analytics.ProductPurchased(_eventData);
			_eventData = null;
			_onEventCallback = null;
		}

		void ProcessRareCardOpenedCallback()
		{
			analytics.RareCardOpened(_eventData);
			_eventData = null;
			_onEventCallback = null;
		}

	#endregion

	#region IRemoteConfigurationSeriazable
		public void StoreToRemoteConfiguration()
		{
			// Copies the in-memory count into the profile's show-count property.
			ShowCount = _showCount;
		}

		public void ReadFromRemoteConfiguration()
		{
			// When the profile component is missing, ShowCount yields -1, so the next trigger's
			// increment gives 0.
			_showCount = ShowCount;
		}
	#endregion
	}
}
