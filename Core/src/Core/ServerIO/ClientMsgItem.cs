/*
 * A message item pairs a type and date with text. For FinishPayDelay items the text is JSON that
 * GetFinishPayDelay decodes; it returns null for other items.
 */
using System;
using Core.Common;

namespace Core.ServerIO
{
	public class ClientMsgItem
	{
		public ClientMsgType MsgType;
		public DateTime MsgDate;
		public String Msg;

		public ClientMsgFinishPayDelay GetFinishPayDelay()
		{
			if (MsgType != ClientMsgType.FinishPayDelay || String.IsNullOrEmpty(Msg))
				return null;
			return JSON.Deserialize(this.Msg, typeof(ClientMsgFinishPayDelay)) as ClientMsgFinishPayDelay;
		}
	}

	public class ClientMsgFinishPayDelay
	{
		public Int64 OpType;
		public String Msg;
	}
}
