using System;

namespace CSPLibNET2
{

    /// <summary>
    /// SafeBag  :=  SEQUENCE {
    /// bagId                OBJECT IDENTIFIER,
    /// bagValue                  [0] EXPLICIT ANY DEFINED BY bagId
    /// bagAttributes         OPTIONAL SET OF Attribute(valuesEtAttrs)
    /// 
    /// ShroudedKeyBag:= SafeBag  
    /// bagId=2,
    ///    PrivateKeyInfo  :=  SEQUENCE {
    ///        privateKeyInfo [0] EXPLICIT PrivateKeyInfo
    ///        version                   INTEGER {v1(0)} ,
    ///        privateKeyAlgorithm       AlgorithmIdentifier ,
    ///        privateKey                OCTET STRING,
    ///        attributes           [0] IMPLICIT Attributes OPTIONAL }
    /// </summary>
    public class ShroudedKeyBag : SafeBag
    {
        /// <summary>
        /// bagId 2, and innerTag 0x10000 means the value is placed directly inside [0] with no
        /// inner tag.
        /// </summary>
        public ShroudedKeyBag()
            : base(
                   2, 0x10000)
        {
        }

        public static String getoid()
        {
            return "1.2.840.113549.1.12.10.1.2";
        }

        public override Object Clone()
        {
            return new ShroudedKeyBag();
        }

        /// <summary>
        /// Returns null when the local public key id attribute is missing or is of another type.
        /// </summary>
        public byte[] getLocalPublicKeyId()
        {
            Codec codec = bagAttributes.get(PublicKeyIdentifierAttributeP9.getoid());
            if (codec != null && codec is PublicKeyIdentifierAttribute)
            {
                return ((PublicKeyIdentifierAttribute)codec).id.value;
            }
            return null;
        }

        public void setLocalPublicKeyId(byte[] id) 
        {
            // Clears every existing attribute, so the id becomes the only bag attribute.
            bagAttributes.clear();
            ((PublicKeyIdentifierAttributeP9)bagAttributes.put(PublicKeyIdentifierAttributeP9.getoid())).id.value = id;
            // Marks the list as changed so the new attribute is reflected on encoding.
            bagAttributes.updated();
        }



    }//ShroudedKeyBag 
	/*
	SafeBag ::= SEQUENCE { bagId OBJECT IDENTIFIER,
				   bagValue, [0] EXPLICIT ANY DEFINED BY bagId
				   bagAttributes OPTIONAL SET OF PKCSType9Attribute }

    ShroudedKeyBag := SafeBag,bagId 1.2.840.113549.1.12.10.1.2

	PrivateKeyInfo ::= SEQUENCE { privateKeyInfo [0] EXPLICIT PrivateKeyInfo
			                      version INTEGER {v1(0)} (v1,...),
			                      privateKeyAlgorithm
				                        AlgorithmIdentifier {{PrivateKeyAlgorithms}},
			                      privateKey OCTET STRING,
			                      ...		          

			                      attributes [0] IMPLICIT Attributes OPTIONAL }
	 LocalKeyID ::= Attributes.get("1.2.840.113549.1.9.21")
                  ::==: publicKeyId OCTET STRING
   */
}
