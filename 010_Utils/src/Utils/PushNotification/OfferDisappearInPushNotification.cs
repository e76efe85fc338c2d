/*
 * Warns before offers end. Init gathers the available offers, keyed by the name id of the card
 * each one contains, and ProcessNotifications emits one notification for every pairing of an offer
 * with an inspector timer. Init must run before ProcessNotifications, which reads the dictionary
 * Init builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utils.PushNotification
{
    public sealed class OfferDisappearInPushNotification : PushNotificationBase
    {
        [SerializeField]
        private string _textStringId;
        [SerializeField]
        private string _actionNameStringId;

        private Dictionary<string, Offer> _offers;

        [SerializeField]
        private List<int> _timers = new List<int>();

        protected override NotificationData[] ProcessNotifications()
        {
            List<NotificationData> notifications = new List<NotificationData>();

            int localId = id, offerDuration, offerStartTime;
            foreach (var offerKeyPair in _offers)
            {
                var offer = offerKeyPair.Value;
                offerDuration = offer.OfferDuration;
                offerStartTime = offer.OfferStartTime;

                foreach (var timer in _timers)
                {
                    // Fire time is the offer's end minus the timer: start 3600, duration 7200 and
                    // timer 600 give 10200 seconds, which %time% shows as 02:50:00. Ids run on
                    // from id across all pairs, so two offers with three timers use id to id + 5.
                    var currentTimer = offerStartTime + offerDuration - timer;

                    var localizedText = GetLocalizedTextString(_textStringId);
                    localizedText = localizedText.Replace("%offer_id%", GetLocalizedTextString(offerKeyPair.Key));
                    localizedText = localizedText.Replace("%time%", TimeSpan.FromSeconds(currentTimer).ToString());
                    notifications.Add(new NotificationData(localId++, localizedText, GetLocalizedTextString(_actionNameStringId), currentTimer));
                }
            }

            return notifications.ToArray();
        }

        public override void Init()
        {
            base.Init();
            _offers = new Dictionary<string, Offer>();

            //Get All Active Offers
            foreach (var productId in ProductsManager.Instance.ProductsIds)
            {
                var offer = ProductsManager.Instance.GetProductById(productId) as Offer;
                if (offer == null || !offer.IsAvailable)
                {
                    continue;
                }

                var description = CardDescriptionsController.GetCardDescriptionById(offer.OfferContents.cardId);
                // Dictionary.Add throws ArgumentException when two available offers hold cards
                // with the same name id.
                _offers.Add(description.cardNameId, offer);
            }
        }

        public override void DrawInspector()
        {
        }
    }
}
