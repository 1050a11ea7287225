using System;

namespace CSPLibNET2
{
    /// <summary>
    /// Registry and List for ObjectToken objects
    /// each ObjectToken is a pair of {OID; Object-of-codec-type}
    /// duplication is possible, then you will retrieve duplicated objects
    /// </summary>
    public class ObjectTokenList : Sequence
    {
        public static ObjectTokenList factory = new ObjectTokenList();
        public ObjectTokenList()
        {
            of(ObjectToken.factory);
        }
        public override object Clone()
        {
            return new ObjectTokenList();
        }
        /// <summary>
        /// Returns the match at position skipcount among the tokens with this OID: 0 gives the
        /// first, 1 the second. A token whose OID is null would throw on Equals.
        /// </summary>
        internal ObjectToken findObject(String _oid, int skipcount)
        {
            for (int i = 0; i < count(); i++)
            {
                ObjectToken o = (ObjectToken)at(i);
                if (o != null)
                {
                    if ((o.oid.value.Equals(_oid)))
                    {
                        if (skipcount-- == 0)
                        {
                            return o;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// get first matching object among the list 
        /// if not found null returned
        /// if skipped by 1 get the second match etc
        /// </summary>
        /// <param name="_oid"></param>
        /// <returns></returns>
        public Codec get(String _oid)
        {
            return get(_oid, 0);
        }
        /// <summary>
        /// get matching object among the list 
        /// if skipcount > 0 then return the next element
        /// </summary>
        /// <param name="_oid"></param>
        /// <param name="skipcount"></param>
        /// <returns></returns>
        public Codec get(String _oid, int skipcount)
        {
            ObjectToken o = findObject(_oid, skipcount);
            if (o != null)
                return o.@object;
            return null;
        }
        /// <summary>
        /// add Occurence of ObjectToken with empty object part
        /// if OID (_oid) is known in the registry then create suitable object
        /// if OID is not known create UnknownObject
        /// </summary>
        /// <param name="_oid"></param>
        /// <returns></returns>
        public Codec put(string _oid)
        {
            // The token is added before its codec is created, and CreateObject never returns null,
            // so the result is always the object now stored in the list.
            var o = new ObjectToken();
            add(o);
            return o.CreateObject(_oid);
        }
        /// <summary>
        /// check if OID is present
        /// </summary>
        /// <param name="_oid"></param>
        /// <returns></returns>
        public bool hasOID(String _oid)
        {
            return findObject(_oid, 0) != null;
        }
        /// <summary>
        /// create and add occurence of ObjectToken with empty object part
        /// </summary>
        /// <param name="_oid"></param>
        public void addOID(string _oid)
        {
            // Adds a bare OID entry only once; repeated calls with the same OID are ignored.
            if (!hasOID(_oid))
                add(new ObjectToken(_oid, null));
        }
    }
}
