/*
 * Holds a private-key container read from a file. Once CheckPassword succeeds, it also holds the
 * password, the accepted key buffers and their subject key identifiers. The constructor detects
 * the container kind once through Provider.GetContainerType, and that kind picks the path
 * CheckPassword takes. Keys and SubjectKeyIdentifiers are filled in step, one entry per accepted
 * key, and HasCertificates compares the key count with the certificate count.
 */
using Core;
using CSPLibNET2;
using System;
using System.Collections.Generic;
using System.Text;

namespace CryptoIO
{
    public class SecretKey
    {
        private byte[] key;
        private byte[] cert;
        private String keyName;
        private pkContainerType type;
        private String publicKeyId;
        String password = null;
        List<byte[]> keys = null;
        List<string> publicKeyIds = null;
        List<KeyItem> certs = null;

        #region Свойства only read

        
        public byte[] Key {
			get { return key; } 
        }

        public byte[] Cert { 
            get { return cert; }
        }

        /// <summary>
        /// This and the other list properties create their list on first read, so they never return
        /// null.
        /// </summary>
        public List<KeyItem> Certificates
        {
            get
            {
                if (certs == null)
                {
                    certs = new List<KeyItem>();
                }
                return certs;
            }
        }

		public String FileName { get { return keyName; } }

		public pkContainerType ContainerType { get { return type; } }

        public List<byte[]> Keys { 
            get {
                if (keys == null)
                {
                    keys = new List<byte[]>();
                }
                return keys;
            } 
        }

        public List<String> SubjectKeyIdentifiers
        {
            get
            {
                if(publicKeyIds == null)
                {
                    publicKeyIds = new List<string>();
                }
                return publicKeyIds;
            }
        }

        public String PublicKeyId { get { return publicKeyId; } }

        public String Pass { get { return password; } }

        /// <summary>
        /// True only when there is at least one certificate and exactly one per key. For example, 2
        /// keys with 2 certificates gives true, while 0 and 0 gives false.
        /// </summary>
        public bool HasCertificates
        {
            get
            {
                int ks = this.Keys.Count;
                int cs = this.Certificates.Count;
                return (ks == cs) && (cs > 0);
            }
        }
		#endregion

        public SecretKey()
        {
			
		}

        public SecretKey(byte[] cont, String FileName)
        {
			key = cont;
            keyName = FileName;
			type = Provider.GetContainerType(cont);
		}

        public void SetCertificate(byte [] crt)
        {
            cert = crt;
        }

		/// <summary>
		/// Tests a password by asking CSP.changeKeystoragePassword to change it to itself, and
		/// counts a non-null result as acceptance. pass must be non-null, since it is encoded
		/// before the key is checked.
		/// </summary>
		public KeyItem.CheckResult CheckPassword(string pass)
		{
			KeyItem.CheckResult result = KeyItem.CheckResult.WRONG_PASS;
			byte[] bpass = System.Text.Encoding.UTF8.GetBytes(pass);
			if (key == null)
			{
				return KeyItem.CheckResult.ERROR_DATA;
			}

			// For the envelope kinds, the code strips the QL or BZ header, then reads the
			// container and its subject key identifier as length-prefixed buffers.
			if (type == pkContainerType.pkBZ || type == pkContainerType.pkZS2)
			{
				byte[] newKey = null;
				byte [] ContData = null;
				byte [] SubjKeyId = null;
				try
				{
					int headerLength = 0;

					if (Envelope.CheckSignature(Envelope.QLB_PRIVATE_KEY, key))
						headerLength = Envelope.QLB_PRIVATE_KEY.Length;
					else if (Envelope.CheckSignature(Envelope.BZ_PRIVATE_KEY, key))
						headerLength = Envelope.BZ_PRIVATE_KEY.Length;
					else
						return KeyItem.CheckResult.ERROR_DATA;

					using (System.IO.MemoryStream ms = new System.IO.MemoryStream(key))
					using (EnvelopeInputStream eis = new EnvelopeInputStream(ms))
					{
						eis.SkipBytes(headerLength);
						ContData = eis.ReadBufIntSize();
						SubjKeyId = eis.ReadBufIntSize();
						// publicKeyId is set before the password test, so it changes even when the
						// password is rejected.
						this.publicKeyId = System.Text.Encoding.UTF8.GetString(SubjKeyId, 0, SubjKeyId.Length);
						newKey = CSP.changeKeystoragePassword(ContData, bpass, bpass);
					}
				}
				catch (Exception)
				{
					// Any exception while parsing or testing the password gives ERROR_OVER.
					return KeyItem.CheckResult.ERROR_OVER;
				}
				if (newKey == null)
					result = KeyItem.CheckResult.WRONG_PASS;
				else
				{
					this.password = pass;
					result = KeyItem.CheckResult.SUCCESS;
					this.Keys.Add(ContData);
					// key is replaced by the unwrapped container, without its envelope header.
					this.key = ContData;
					this.SubjectKeyIdentifiers.Add(this.publicKeyId);
				}
			}
			else if (type == pkContainerType.pkASN)
			{
				try
				{
					int count = 0;
					// Counts the entries of kind 2 and tests each one. Once one fails, result
					// stays WRONG_PASS and later entries are skipped, but keys accepted before it
					// remain in Keys. A count of zero gives ERROR_DATA.
					count = CSP.PfxGetFileCount(key, bpass, 2);
					if (count != 0)
					{
						result = KeyItem.CheckResult.SUCCESS;
						for (int i = 0; i < count; i++)
						{
							byte[] keybuf = CSP.PfxGetFile(key, bpass, 2, i, out publicKeyId);
							if (result == KeyItem.CheckResult.SUCCESS && keybuf != null)
							{
								byte[] newKey = null;
								try
								{
									newKey = CSP.changeKeystoragePassword(keybuf, bpass, bpass);
								}
								catch (Exception)
								{
									// An exception from the password test ends the whole check at
									// once with WRONG_PASS.
									return KeyItem.CheckResult.WRONG_PASS;
								}
								if (newKey == null)
									result = KeyItem.CheckResult.WRONG_PASS;
								else
								{
									result = KeyItem.CheckResult.SUCCESS;
									this.password = pass;
									this.Keys.Add(keybuf);
									this.SubjectKeyIdentifiers.Add(this.publicKeyId);
								}
							}
							else
								result = KeyItem.CheckResult.WRONG_PASS;
						}
                    }
                    else
						return KeyItem.CheckResult.ERROR_DATA;
				}
				catch (Exception ex)
				{
					// Any exception from the pfx calls falls back to
					// CSP.ConvertDALNEZAContainerToQL. Its first element is tested as the key, and
					// its second becomes the hex key identifier. The original exception and any
					// fallback exception are both logged, and a failing fallback gives WRONG_PASS.
					try
					{
						byte[][] buf = CSP.ConvertDALNEZAContainerToQL(key, bpass);
						byte[] newKey = null;

						newKey = CSP.changeKeystoragePassword(buf[0], bpass, bpass);
                        String kid = CSPLibNET2.Codec.toHexString(buf[1]);
						if (newKey == null)
							result = KeyItem.CheckResult.WRONG_PASS;
						else
						{
							result = KeyItem.CheckResult.SUCCESS;
							this.password = pass;
							this.Keys.Add(buf[0]);
							this.SubjectKeyIdentifiers.Add(kid);
						}
					}
					catch (Exception e)
					{
						result = KeyItem.CheckResult.WRONG_PASS;
						Core.Logger.LogException("PfxGetFileCount", e);
					}
					Core.Logger.LogException("PfxGetFileCount", ex);
				}
			}
			else
			{
				return KeyItem.CheckResult.ERROR_DATA;
			}
			return result;
		}
    }
}
