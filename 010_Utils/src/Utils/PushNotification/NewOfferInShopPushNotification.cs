/*
 * Schedules one notification per offer known to ProductsManager, each released after that offer's
 * OfferStartTime seconds. Init must run first, since it caches the offer list; without it no
 * notifications are produced.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PushNotification
{
    public class NewOfferInShopPushNotification : PushNotificationBase
    {
        [SerializeField]
        private string _textStringId;
        [SerializeField]
        private string _actionNameStringId;

        private Product[] _offers;

        public override void Init()
        {
            base.Init();
            _offers = ProductsManager.Instance.GetAllOffers();
        }

        protected override NotificationData[] ProcessNotifications()
        {
            var notifications = new List<NotificationData>();

            int localId = id;
            if (_offers != null)
            {
                for (var i = 0; i < _offers.Length; i++)
                {
                    // Ids run on from the inspector id, one per offer, so id 100 with three offers
                    // gives 100, 101 and 102. The text id is a format string whose {0} gets the
                    // offer's localized caption.
                    var o = _offers[i] as Offer;
                    string textString = GetLocalizedTextString(_textStringId);
                    textString = string.Format(textString, GetLocalizedTextString(o.captionTID));
                    string action = GetLocalizedTextString(_actionNameStringId);
                    int releaseTime = o.OfferStartTime;

                    notifications.Add(new NotificationData(localId++, textString, action, releaseTime));
                }
            }

            return notifications.ToArray();
        }

        public override void DrawInspector()
        {
        }
    }
}
