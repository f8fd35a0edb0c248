/*
 * Routed event arguments carrying the target component's GUID, a free-text event type and an
 * optional payload in Obj; the routed event passed in goes to the base class and identifies the
 * event being raised.
 */
using System;
using System.Windows;

namespace Sofa.Commons
{
	public class SofaEventArgs : RoutedEventArgs
	{
        private string eventType;
        public string EventType
		{
			get { return eventType;}
			set {eventType = value;}
		}

		private string targetGUID;
		public string TargetGUID
		{
			get {return targetGUID;}
			set {targetGUID = value;}
		}

		private Object obj;
		public object Obj
		{
			get {return obj;}
			set {obj = value;}
		}

		public SofaEventArgs(RoutedEvent routedEvent, string targetGUID, string eventType, object obj):base(routedEvent)
		{
			TargetGUID = targetGUID;
			EventType = eventType;
			Obj = obj;
		}
	}
}
