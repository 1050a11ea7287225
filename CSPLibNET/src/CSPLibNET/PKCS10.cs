/*
 * Builds and reads a PKCS#10 certificate request as an ASN.1 sequence of requestInfo (version,
 * subject, public key info and [0] attributes), a signature algorithm and a signature bit string.
 * Import fills these fields from a UARequestInfo and puts the extensions into a list nested inside
 * an ExtensionReq attribute. SetSignature signs the encoding of requestInfo, so it has to run
 * after every field is set. toUARequestInfo reverses Import and reads the extensions through
 * getExtensions. getSubjectKeyId prefers the identifier extension and otherwise falls back to the
 * id computed from the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interface;

namespace CSPLibNET
{
    /// <summary>
    /// Класс служит для создания запросов в формата PKCS#10
    /// </summary>
	public class PKCS10 : Sequence
    {
        /// <summary>
        /// The constructor adds the field objects below into requestInfo and the outer sequence, so
        /// later assignments to those fields change what gets encoded and signed.
        /// </summary>
        public Sequence requestInfo = new Sequence(); ///< Структура с детализированным запросом
        public ShortInteger version = new ShortInteger(); ///< Версия ASN1-структуры (0)
        public RDNSequence subject = new RDNSequence(); ///< Реквизиты субъекта
        public PublicKeyInfo pkinfo = new PublicKeyInfo(); ///< Структура публичного ключа
        public ObjectTokenList attributes = new ObjectTokenList(); ///< Расширения запроса
        public ObjectToken signatureAlg = new ObjectToken(); ///< Алгоритм электронной подписи на ключе субъекта
        public BitString signature = new BitString(); ///< Электронная подпись субъекта

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
		public PKCS10()
        {
            // The order of the adds fixes the encoded layout of the signed part; the attributes
            // list is wrapped with implicit tag 0xA0, which is context tag [0].
            this.requestInfo.add(version).add(subject).add(pkinfo).
                add(Token.IMPLICIT(0xA0, attributes));
            this.add(requestInfo).add(signatureAlg.NoParams()).add(signature);
        }

        /// <summary>
        /// "Импортирует" данные в формат запроса
        /// </summary>
        /// <param name="ri">Набор первичных данных для формирования запроса</param>
        /// <param name="newpkinfo">Структура открытого ключа в формате Asn1</param>
        public void Import(UARequestInfo ri, PublicKeyInfo newpkinfo)
        {
            // Version is reset and subject and attributes are cleared, so calling Import again
            // replaces the request contents rather than adding to them.
            this.version.value = 0;
            this.subject.clear();
            this.attributes.clear();
            // The reference check skips CopyFrom when the caller passes this object's own pkinfo.
            if (this.pkinfo != newpkinfo)
                this.pkinfo.CopyFrom(newpkinfo);
            // attributes
            ObjectTokenList attriblist = null;
            // If put returns null, attriblist stays null and every extension block below is
            // skipped.
            ExtensionReq ereq = (ExtensionReq)attributes.put(ExtensionReq.getoid());
            if (ereq != null)
            {
                attriblist = new ObjectTokenList();
                // The extension list becomes the ExtensionReq's child, which getExtensions later
                // reads back with at(0).
                ereq.add(attriblist);
            }
            // Subject
            Certificate.ImportSubjectInfo(ri.subject, this.subject, attriblist);
            // The subject and extended key usage helpers write into the same attriblist that the
            // extensions below use.
            Certificate.ImportExtendedKeyUsage(ri.extKeyUsage, ri.extKeyUsageExt, attriblist);
            
            if (attriblist != null)
            {
                KeyUsageExt kue;
                // A keyUsage of 0 adds no extension; otherwise only the low byte is stored, for
                // example 0x1C8 becomes 0xC8.
                if (ri.keyUsage != 0)
                {
                    kue = (KeyUsageExt)attriblist.put(KeyUsageExt.getoid());
                    if (kue != null)
                        kue.par.value = new byte[] { (byte)ri.keyUsage };
                }

                // A qualified request gets a critical certificate policy; updated() flags the
                // critical value as set.
                if (ri.qualified)
                {
                    CertificatePoliciesExt cpe;
                    cpe = (CertificatePoliciesExt)attriblist.put(CertificatePoliciesExt.getoid());
                    if (cpe != null)
                    {
                        cpe.par.addOID("1.2.804.2.1.1.1.2.2");
                        cpe.critical.value = true;
                        cpe.critical.updated();
                    }
                }

                // One QC statements extension is created when any of the three flags is set, and
                // each flag then adds its own entry to it.
                if (ri.qualified || ri.limitValue || ri.keyInDevice)
                {
                    QCStatementsExt sse;
                    sse = (QCStatementsExt)attriblist.put(QCStatementsExt.getoid());
                    if (sse != null)
                    {
                        if (ri.qualified)
                            sse.par.addOID("1.2.804.2.1.1.1.2.1");

                        if (ri.limitValue)
                        {
                            // The limit value entry copies the currency code, amount and exponent
                            // from the request data.
                            QcEuLimitValue v = (QcEuLimitValue)sse.par.put(CSPLibNET.QcEuLimitValue.getoid());
                            v.currency.value = ri.currencyCode;
                            v.amount.value = ri.amount;
                            v.exponent.value = ri.exponent;
                        }
                        if (ri.isKeyInDevice())
                        {
                            sse.par.addOID("0.4.0.1862.1.4");
                        }
                    }
                }

                // The key identifier comes from pkinfo, which was already replaced above, so it
                // matches the new key.
                SubjectKeyIdentifierExt ske;
                ske = (SubjectKeyIdentifierExt)attriblist.put(SubjectKeyIdentifierExt.getoid());
                if (ske != null)
                    ske.id.value = pkinfo.getKeyId(0);

                // Basic constraints mark the subject as a CA with path length 0, and the extension
                // is critical.
                if (ri.basicConstraints)
                {
                    BasicConstraintsExt bce;
                    bce = (BasicConstraintsExt)attriblist.put(BasicConstraintsExt.getoid());
                    if (bce != null)
                    {
                        bce.ca.value = true;
                        bce.pathLen.value = 0;
                        bce.critical.value = true;
                        bce.ca.updated();
                        bce.pathLen.updated();
                        bce.critical.updated();
                    }
                }
            }
        }

        /// <summary>
        /// Подписывает запрос на сертификат
        /// </summary>
        /// <param name="privateKey">Закрытый ключ субъекта</param>
        /// <param name="signatureOid">Идентификатор алгоритма подписи (пустая строка - по алгоритму ключа)</param>
        public void SetSignature(Interface.PrivateKeyInfo privateKey, string signatureOid)
        {
            // Only the encoding of requestInfo is signed; an empty signatureOid takes the signer
            // OID from the public key's algorithm.
            byte[] toSign = requestInfo.getEncoded();
            this.signatureAlg.CreateObject(
                Utils.Equals(signatureOid, "") ?
                pkinfo.alg.getSignerOID() : signatureOid);
            // With a null hasher, EvalDataSign falls back to the signer's own hasher.
            byte[] sig = privateKey.EvalDataSign(toSign, this.signatureAlg, null);
            this.signature.value = sig;
        }

        /// <summary>
        /// Conversion into UARequestInfo
        /// </summary>
        /// <returns>request data</returns>
        public UARequestInfo toUARequestInfo()
        {
            UARequestInfo ri = new UARequestInfo();
            ObjectTokenList attriblist = getExtensions();

            // The subject and the extended key usage values are read from the same extension list
            // that Import writes.
            ri.subject = Certificate.ExportSubjectInfo(subject, attriblist);
            ri.subjectKeyIdentifier = Codec.toHexString(getSubjectKeyId());
            ri.pkAlgOid = pkinfo.alg.getoid();
            string pkAlgSignat = pkinfo.alg.getSignerOID();
            ri.pkAlg = CSP.OidToAlg(pkAlgSignat);

            // Extra extended key usage OIDs are collected here and become null when there are
            // none.
            List<string> exts = new List<string>();
            ri.extKeyUsage = Certificate.ExportExtendedKeyUsage(attriblist, exts);
            if (attriblist != null)
            {
                // Each flag is reset first and set only when its extension is found; without an
                // extension list these fields keep their UARequestInfo defaults.
                ri.keyUsage = 0;
                KeyUsageExt kue = (KeyUsageExt)attriblist.get(Codec.ExtOID(15));
                if(kue != null)
                    ri.keyUsage = (kue.par.value.Length == 0 ? 0 : kue.par.value[0]);

                ri.qualified = false;
                CertificatePoliciesExt cpe = (CertificatePoliciesExt)attriblist.get(CertificatePoliciesExt.getoid());
                if (cpe != null)
                {
                    if (cpe.par.hasOID("1.2.804.2.1.1.1.2.2"))
                        ri.qualified = true;
                }

                ri.limitValue = false;
                QCStatementsExt sse = (QCStatementsExt)attriblist.get(QCStatementsExt.getoid());
                if (sse != null)
                {
                    QcEuLimitValue v = (QcEuLimitValue)sse.par.get(CSPLibNET.QcEuLimitValue.getoid());
                    if (v != null)
                    {
                        ri.currencyCode = v.currency.value;
                        ri.amount = v.amount.value;
                        ri.exponent = v.exponent.value;
                        ri.limitValue = true;
                    }
                    // Either of two OIDs counts as the key being in a device, while Import writes
                    // only the first one.
                    if (sse.par.hasOID("0.4.0.1862.1.4") || sse.par.hasOID("0.4.0.4"))
                    {
                        ri.keyInDevice = true;
                    }
                }

                ri.basicConstraints = false;
                BasicConstraintsExt bce = (BasicConstraintsExt)attriblist.get(Codec.ExtOID(19));
                if(bce != null)
                {
                    // Only the ca flag is exported; the path length is not read.
                    ri.basicConstraints = bce.ca.value;
                }
            }

            ri.extKeyUsageExt = exts.Count > 0 ? exts.ToArray() : null;
            return ri;
        }

        /// <summary>
        /// Gets certificate extension list
        /// </summary>
        /// <returns>list of extensions</returns>
        internal ObjectTokenList getExtensions()
        {
            ObjectTokenList attriblist = null;
            ExtensionReq ereq = (ExtensionReq)attributes.get(ExtensionReq.getoid());
            // The result is null when there is no ExtensionReq or when it holds no elements.
            if (ereq != null && ereq.count() > 0)
            {
                attriblist = (ObjectTokenList)ereq.at(0);
            }
            return attriblist;
        }

        /// <summary>
        /// Получение ключевого идентификатора субъекта
        /// </summary>
        /// <returns>Ключевой идентификатор</returns>
        public byte[] getSubjectKeyId()
        {
            ObjectTokenList attriblist = getExtensions();
            if (attriblist != null)
            {
                SubjectKeyIdentifierExt skid = (SubjectKeyIdentifierExt)attriblist.get(SubjectKeyIdentifierExt.getoid());
                if (skid != null)
                    return skid.id.value;
            }
            // When there is no identifier extension, the id is computed from the public key with
            // variant 0.
            return pkinfo.getKeyId(0);
        }
    }
}
