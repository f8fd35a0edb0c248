/*
 * Cancelable event arguments naming the target component by GUID and the kind of event as free
 * text; Cancel starts false as in CancelEventArgs.
 */
using System.ComponentModel;

namespace Sofa.Commons
{
	public class SofaCancelEventArgs : CancelEventArgs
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

		public SofaCancelEventArgs(string targetGUID, string eventType)
		{
			TargetGUID = targetGUID;
			EventType = eventType;
		}
	}
}
