using System;

namespace CSPLibNET2
{
	/// <summary>
	/// List of various objects - certificates
	/// CSPLibNET Framework
	/// File created on 09.09.2004 20:28:33
	/// </summary>
	public class ObjectTokenList : Sequence
	{
		/// <summary>
		/// Shared instance that callers can pass to of() when a container holds lists of this type.
		/// </summary>
		public static ObjectTokenList factory = new ObjectTokenList();
		public ObjectTokenList()
			: base()
		{
			// Elements are created from ObjectToken.factory, so every entry is an ObjectToken.
			of(ObjectToken.factory);
		}
		public override Object Clone()
		{
			// Returns a new empty list; the elements of this list are not carried over.
			return new ObjectTokenList();
		}
		/// <summary>
		/// Returns the element with OID, skipping skipcount matches, or null
		/// </summary>
		public ObjectToken findObject(string _oid, int skipcount)
		{
			// skipcount counts matches, not positions: with matches at 2 and 5, skipcount 1
			// returns index 5. Null entries never count.
			for (int i = 0; i < count(); i++)
				if (at(i) != null && ((ObjectToken)at(i)).oid.value.Equals(_oid))
					if (skipcount-- == 0)
						return ((ObjectToken)at(i));
			return null;
		}
		/// <summary>
		/// Get first object with oid or return null
		/// </summary>
		public Codec get(string _oid)
		{
			return get(_oid, 0);
		}
		/// <summary>
		/// Get object with given index( 0,1,2...) and with oid or return null
		/// </summary>
		public Codec get(string _oid, int skipcount)
		{
			ObjectToken o = findObject(_oid, skipcount);
			return o == null ? null : o.obj;
		}
		/// <summary>
		/// Adds an object of class oid to the list.
		/// returns Codec of the object
		/// </summary>
		public Codec put(string _oid)
		{
			ObjectToken o = new ObjectToken();
			// The token joins the list before its object is created, and put never checks for an
			// existing OID, so it can add duplicates.
			add(o);
			return o.CreateObject(_oid);
		}			
		/// <summary>
		/// Returns true if the list has an element with OID
		/// </summary>
		public bool hasOID(string _oid)
		{
			return findObject(_oid, 0) != null;
		}
		/// <summary>
		/// Adds the OID to the list, if it is not there yet.
		/// </summary>
		public void addOID(string _oid)
		{
			// The token is added with a null object, and only when no entry has this OID yet.
			if (!hasOID(_oid))
				add(new ObjectToken(_oid, null));
		}
	}
}
