/*
 * A sequence of an algorithm identifier encoded without parameters, followed by an optional octet
 * string.
 */
using System;

namespace CSPLibNET
{
	public class MessageImprint : Sequence
	{
		public ObjectToken alg = new ObjectToken();
		public OctetString param = new OctetString();

		public MessageImprint()
		{
			add(alg.NoParams());
			add(param.optional());
		}

		public override System.Object Clone()
		{
			return new MessageImprint();
		}

		public static MessageImprint factory = new MessageImprint();
	}
}
