/*
 * MAT core that calls MATBinding directly. Init stores the data, starts the SDK with the app id
 * and key from MATPluginData, sets debug mode from the build type and measures a session. When
 * eventData is null, SendEvent measures the bare event name. Otherwise it builds a MATEvent,
 * converts each MATItemData to a MATItem, copies nullable values only when they are set, and
 * measures the event.
 */
using System;
using MATSDK;
using UnityEngine;

namespace Utils.CrossPromotion.MAT.Core
{
	public class EmbeddedMATPluginCore : AbstractMATPluginCore
	{
		public override void Init(MATPluginData data, Action<bool, string> onInitCallback) {
			base.Init(data, onInitCallback);
			MATSDK.MATBinding.Init(data.AppId, data.AppKey);
			MATSDK.MATBinding.SetDebugMode(data.IsDebugEnabled);
			MATBinding.MeasureSession();
		}

		public override void SendEvent (string eventName, MATEventData eventData = null)
		{
			if(eventData == null) {
				MATBinding.MeasureEvent(eventName);
			}
			else {
				MATEvent ev = new MATEvent(eventName);
				if (eventData.Id != null){
					ev.id = eventData.Id;
				}
				
				if(eventData.Items != null){
					// Items are copied field by field into new objects and a new array, so later
					// changes to eventData.Items do not reach the event.
					var items = new System.Collections.Generic.List<MATItem>();
					foreach(var item in eventData.Items){
						items.Add( new MATItem() { name=item.Name, unitPrice = item.UnitPrice, quantity=item.Quantity, revenue=item.Revenue} );
					}
					ev.eventItems = items.ToArray();
				}
				if (eventData.Revenue != null)
				{
					ev.revenue = eventData.Revenue;
				}
				if (eventData.Receipt != "")
				{
					ev.receipt = eventData.Receipt;
				}
				if (eventData.ContentId != "")
				{
					ev.contentId = eventData.ContentId;
				}
				if (eventData.Level != null)
				{
					ev.level = eventData.Level;
				}
				if (eventData.Quantity != null)
				{
					ev.quantity = eventData.Quantity;
				}
				if (eventData.Rating != null)
				{
					ev.rating = eventData.Rating;
				}
				if (eventData.CurrencyCode != "")
				{
					ev.currencyCode = eventData.CurrencyCode;
				}
				
				MATBinding.MeasureEvent(ev);
			}
		}
	}
}
