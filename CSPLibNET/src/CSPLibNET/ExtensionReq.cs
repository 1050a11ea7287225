/*
 * The PKCS #9 extensionRequest attribute value: a set whose elements are decoded with
 * ObjectTokenList.factory; Clone gives an empty one.
 */
using System;

namespace CSPLibNET
{
    public class ExtensionReq : Set
    {
        public static ExtensionReq factory = new ExtensionReq();

        public ExtensionReq()
        {
            of(ObjectTokenList.factory);
        }

        internal static String getoid()
        {
            return "1.2.840.113549.1.9.14"; // pkcs-9-at-extensionRequest
        }

        public override Object Clone()
        {
            return new ExtensionReq();
        }
    }
}
