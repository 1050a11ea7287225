/*
 * Keeps the app's key state in static fields and wraps the native crypto provider for signing,
 * encryption, decryption, symmetric session encryption and key generation. init must run first. It
 * copies key files from the external card folders into the certificate folder, then loads both the
 * parsed certificates (UserCerts) and the raw key files (UserKeys). A password check (KeyChek)
 * then picks the active key Cert and stores its password, and the parameterless Encrypt, Decrypt,
 * Sign and SignP7S overloads read Cert and Cert.Pass from there. Most string results are Base64 or
 * UTF-8 text, with an empty string for missing input or a null or empty provider result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using CryptoIO;
using CSPLibNET2;
using static Core.Events;
using Newtonsoft.Json;

namespace Core
{
    public static class Crypto
    {
        private struct TServCert
        {
            public String serv_crt;

            public String demo_crt;

            public String demo_sk;

            public String demo_pwd;
        }

        /// <summary>
        /// The active key. Either KeyChek overload sets it when a password passes, and the
        /// parameterless crypto wrappers read it together with its Pass field. KeyChek(string)
        /// clears it whenever at least one certificate is loaded, so a failed check leaves it null.
        /// </summary>
        public static KeyItem Cert;

        /// <summary>
        /// Becomes the active key when SetDemoCert runs.
        /// </summary>
        public static KeyItem DemoCert;

        /// <summary>
        /// Server certificate whose CertBuf is the recipient for Encrypt. Encrypt, Decrypt and
        /// isCanCrypt all need it to be non-null.
        /// </summary>
        private static KeyItem ServerCert;

        /// <summary>
        /// Builds a new list on each read. It keeps only certificates that can sign, and only the
        /// first one for each Id, in UserCerts order. For example, two signing entries with Id 7
        /// and one with Id 9 give two items.
        /// </summary>
        public static List<KeyItem> Certificates
        {
            get
            {
                List<KeyItem> ls = new List<KeyItem>();
                foreach (KeyItem key in UserCerts.Where(c => c.CanSign))
                {
                    if (ls.Where(c => c.Id == key.Id).Count() == 0)
                        ls.Add(key);
                }

                return ls;
            }
        }

        /// <summary>
        /// Raw key file contents from the certificate folder, keyed by file path and filled by
        /// init. The KeyChek item overload and FindAllMatchedKeys walk it, and both skip a null
        /// value.
        /// </summary>
        private static Dictionary<String, byte[]> UserKeys;

        /// <summary>
        /// Parsed certificates loaded by init. The password searches, GetPair and Certificates all
        /// iterate it, so they depend on init having run.
        /// </summary>
        private static List<KeyItem> UserCerts;

        /// <summary>
        /// Replaced with a fresh list on every FindAllMatchedKeys call; it holds the keys that
        /// accepted that call's password.
        /// </summary>
        public static List<SecretKey> SecretKeys;

        /// <summary>
        /// Counts loaded key files, giving 0 before init has created the dictionary.
        /// </summary>
        public static int KeysOnDisk
        {
            get
            {
                if (UserKeys == null)
                {
                    return 0;
                }
                return UserKeys.Count;
            }
        }

        public static List<string> KeyNames
        {
            get
            {
                List<string> Names = new List<string>();

                if (UserKeys != null && UserKeys.Count > 0)
                {
                    foreach (KeyValuePair<string, byte[]> keyPair in UserKeys)
                    {
                        string key = keyPair.Key;
                        // Cuts at the last slash and keeps the slash, so a key of "certs/a.ZS2"
                        // yields "/a.ZS2".
                        key = key.Substring(key.LastIndexOf("/", StringComparison.OrdinalIgnoreCase));
                        Names.Add(key);
                    }
                }

                return Names;
            }
        }

        /// <summary>
        /// True once init has loaded at least one certificate.
        /// </summary>
        public static bool isHasKey
        {
            get
            {
                return UserCerts == null || UserCerts.Count == 0 ? false : true;
            }
        }

        /// <summary>
        /// Needs both the server certificate and an active key, the same pair the parameterless
        /// Encrypt guards on.
        /// </summary>
        public static bool isCanCrypt
        {
            get
            {
                return ServerCert == null || Cert == null ? false : true;
            }
        }

        /// <summary>
        /// Метод ищет пару для поданого ключа
        /// </summary>
        public static KeyItem GetPair(KeyItem item)
        {
            KeyItem pair = null;

            foreach (KeyItem cert in UserCerts)
            {
                // Serials are compared without their last two characters, so "AB1201" and "AB1202"
                // both become "AB12". DRFO and CertType must match as well.
                string keyserial = cert.SerialNumber.Substring(0, cert.SerialNumber.Length - 2);
                string itemserial = item.SerialNumber.Substring(0, item.SerialNumber.Length - 2);
                bool find = cert.DRFO == item.DRFO && cert.CertType == item.CertType && keyserial == itemserial;

                // Among matching entries, a signing item needs a partner that can encrypt, and any
                // other item needs one that can sign. The first such entry wins; if there is none,
                // the result is null.
                if (find)
                {
                    if (item.CanSign)
                        find = cert.CanCrypt;
                    else
                        find = cert.CanSign;
                }

                if (find)
                {
                    pair = cert;
                    break;
                }
            }

            return pair;
        }

        public static void init(EmptyDelegate callback, bool checkkeys = true)
        {
            // The old collections are emptied here and then replaced by the provider's new ones
            // below.
            if (UserCerts != null && UserCerts.Count > 0)
            {
                UserCerts.Clear();
            }

            if (UserKeys == null)
            {
                UserKeys = new Dictionary<string, byte[]>();
            }
            else
            {
                UserKeys.Clear();
            }

            if (!Config.PlatformInfo.DirectoryExists(Config.PlatformInfo.CertFolder))
            {
                Config.PlatformInfo.CreateDirectory(Config.PlatformInfo.CertFolder);
            }

            // Both card folders are imported before loading, so the copied files are part of this
            // load.
            Provider.ImportKeys(Config.PlatformInfo.sdcardCertFolder, Config.PlatformInfo.CertFolder);
			Provider.ImportKeys(Config.PlatformInfo.sdcardCertFolderCanonical, Config.PlatformInfo.CertFolder);
            // checkkeys is passed on to the provider's certificate load. UserKeys then holds the
            // raw bytes read from the same folder.
            UserCerts = Provider.LoadKeys(Config.PlatformInfo.CertFolder, checkkeys);
            UserKeys = Provider.LoadKeyFiles(Config.PlatformInfo.CertFolder);
            // The callback runs synchronously, after both loads have finished.
            callback();
        }

        public static void SetDemoCert()
        {
            // Cert becomes the same object as DemoCert, so later changes to Cert.Pass also show
            // through DemoCert.
            Cert = DemoCert;
        }

        public static KeyItem.CheckResult KeyChek(string pass)
        {
            // With no certificates loaded the result is ERROR_OVER and Cert is left unchanged.
            if (!isHasKey)
                return KeyItem.CheckResult.ERROR_OVER;

            Cert = null;
            KeyItem.CheckResult code = KeyItem.CheckResult.ERROR_OVER;
            // Tries every certificate in load order, and the first OK becomes Cert with the
            // password stored. If none passes, the result is the code from the last certificate
            // tried.
            foreach (KeyItem key in UserCerts)
            {
                code = key.Check(Encoding.UTF8.GetBytes(pass));
                if (code == KeyItem.CheckResult.OK)
                {
                    Cert = key;
                    Cert.Pass = pass;
                    break;
                }
            }
            return code;
        }

        /// <summary>
        /// Returns an empty string for null data, for ASN and other container types, for a missing
        /// header signature, or for any exception while reading.
        /// </summary>
        public static String GetKeyIdentifier(byte[] data, string pass)
        {
            String result = "";

            if (data == null)
                return result;

            pkContainerType type = Provider.GetContainerType(data);

            try
            {
                switch (type)
                {
                    case pkContainerType.pkBZ:
                    case pkContainerType.pkQLB:
                        int headSize = 0;

                        // The QLB header is checked before BZ. The matched header's length decides
                        // how many bytes to skip before the length-prefixed buffer that is decoded
                        // as UTF-8.
                        if (Envelope.CheckSignature(Envelope.QLB_PRIVATE_KEY, data))
                            headSize = Envelope.QLB_PRIVATE_KEY.Length;
                        else if (Envelope.CheckSignature(Envelope.BZ_PRIVATE_KEY, data))
                            headSize = Envelope.BZ_PRIVATE_KEY.Length;
                        else
                            return result;

                        using (MemoryStream mstream = new MemoryStream(data))
                        {
                            using (EnvelopeInputStream env_in_stream = new EnvelopeInputStream(mstream))
                            {
                                env_in_stream.SkipBytes(headSize);
                                byte[] buf = env_in_stream.ReadBufIntSize();
                                result = Encoding.UTF8.GetString(buf, 0, buf.Length);
                            }
                        }
                        break;
                    case pkContainerType.pkASN:
                        result = "";
                        break;
                    default:
                        result = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                return result;
            }

            return result;
        }

        public static KeyItem.CheckResult KeyChek(KeyItem item, string pass)
        {
            pkContainerType type;
            // ERROR_DATA stays the result only if no file reaches a password check or a key-pair
            // test.
            KeyItem.CheckResult code = KeyItem.CheckResult.ERROR_DATA;

            // The ASN branch uses this array. The QLB and BZ branch encodes pass again the same
            // way.
            byte[] password = Encoding.UTF8.GetBytes(pass);

            foreach (KeyValuePair<String, byte[]> keyPair in UserKeys)
            {
                byte[] fileData = keyPair.Value;

                if (fileData == null)
                    continue;

                type = Provider.GetContainerType(fileData);

                switch (type)
                {
                    case pkContainerType.pkQLB:
                    case pkContainerType.pkBZ:
                        // Cert is cleared for each QLB or BZ file, so after such a file fails Cert
                        // stays null. A run over ASN files only leaves the previous Cert in place.
                        Cert = null;
                        // A file that item cannot take as its container is skipped without
                        // changing code.
                        if (!item.SetCont(fileData, keyPair.Key))
                        {
                            continue;
                        }
                        code = item.Check(Encoding.UTF8.GetBytes(pass));
                        // The first file that passes returns at once, and later files are not
                        // read.
                        if (code == KeyItem.CheckResult.OK)
                        {
                            Cert = item;
                            Cert.Pass = pass;
                            Cert.ContainerType = type;
                            return code;
                        }
                        break;

                    case pkContainerType.pkJKS:
                        break;
                    case pkContainerType.pkASN:
                        try
                        {
                            // PFX-style containers can hold several entries, and each one is
                            // tested against item's certificate before its password check. The
                            // argument 2 is passed unchanged to both PFX calls.
                            int fileCount = CSP.PfxGetFileCount(fileData, password, 2);
                            for (int i = 0; i < fileCount; i++)
                            {
                                byte[] cont = CSP.PfxGetFile(fileData, password, 2, i);
                                bool isPair = false;

                                try
                                {
                                    // A pair check that throws is logged and counts as no match.
                                    isPair = CSPLibNET2.CSP.checkKeyPair(item.CertBuf, cont, password);
                                }
                                catch (CryptoLibException ex)
                                {
                                    Logger.LogException("CheckKeyPair", ex);
                                }

                                // A contained key that does not match the certificate is skipped
                                // with WRONG_PASS as the result, and later entries and later files
                                // are still tried.
                                if (isPair)
                                {
                                    item.SetContBuf(cont, keyPair.Key);
                                    code = item.Check(password);
                                    if (code == KeyItem.CheckResult.OK)
                                    {
                                        Cert = item;
                                        Cert.Pass = pass;
                                        Cert.ContainerType = type;
                                        // ASNBuffer keeps a copy of the whole file, not just the
                                        // matched entry.
                                        Cert.ASNBuffer = Util.GetClone(fileData);
                                        return code;
                                    }
                                }
                                else
                                {
                                    code = KeyItem.CheckResult.WRONG_PASS;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                // When the file cannot be read as PFX it is converted instead, and
                                // only the first converted block is tested.
                                byte[][] fileDataArray = CSP.ConvertDALNEZAContainerToQL(fileData, password);
                                // Сначала проверяем ключ на принадлежность к сертификату
                                if (CSP.checkKeyPair(item.CertBuf, fileDataArray[0], password))
                                {
                                    item.SetContBuf(fileDataArray[0], keyPair.Key);
                                    code = item.Check(password);
                                    if (code == KeyItem.CheckResult.OK)
                                    {
                                        Cert = item;
                                        Cert.Pass = pass;
                                        Cert.ContainerType = type;
                                        Cert.ASNBuffer= Util.GetClone(fileData);

                                        return code;
                                    }
                                }
                                else
                                {
                                    code = KeyItem.CheckResult.WRONG_PASS;
                                }
                            }
                            catch (Exception ex2)
                            {
                                Logger.LogException("PfxGetFileCount", ex2);
                                // If the conversion also fails, the result is WRONG_PASS whatever
                                // the first failure was, and later files are still tried.
                                code = KeyItem.CheckResult.WRONG_PASS;
                            }
                            // The first exception is logged whether or not the conversion
                            // succeeded.
                            Logger.LogException("PfxGetFileCount", ex);
                        }
                        break;

                default:
                        break;
                }
            }

            // Reached only when no file gave OK. It returns the last code set, for example
            // WRONG_PASS from an ASN file whose entries did not match.
            return code;
        }

        public static List<SecretKey> FindAllMatchedKeys(string pass)
        {
            // Every non-null key file is wrapped in a SecretKey and kept when it accepts pass.
            List<SecretKey> LS = new List<SecretKey>();
            foreach (KeyValuePair<String, byte[]> keyPair in UserKeys)
            {
                if (keyPair.Value != null)
                {
                    SecretKey newkey = new SecretKey(keyPair.Value, keyPair.Key);
                    if (newkey.CheckPassword(pass) == KeyItem.CheckResult.OK)
                    {
                        LS.Add(newkey);
                    }
                }
            }

            // SecretKeys is replaced, not appended to, so keys matched by an earlier password are
            // dropped even when none match now.
            SecretKeys = null;
            SecretKeys = new List<SecretKey>();

            if (LS.Count != 0) SecretKeys.AddRange(LS);

            // then search certificates
            foreach (SecretKey key in SecretKeys)
            {
                // Each key is compared with each certificate. The rule used depends first on
                // whether the certificate already has a container, then on the key's container
                // type.
                foreach (KeyItem cert in UserCerts)
                {
                    if (cert.HasCont())
                    {
                        // A QLB or BZ key links to a certificate that has a container when the
                        // certificate's SubjectKeyId equals the key's PublicKeyId.
                        if (key.ContainerType == pkContainerType.pkBZ || key.ContainerType == pkContainerType.pkQLB)
                        {
                            if (String.Compare(cert.SubjectKeyId, key.PublicKeyId) == 0)
                            {
                                key.SetCertificate(cert.CertBuf);
                                key.Certificates.Add(cert);
                            }
                        }
                    }
                    else if(key.ContainerType == pkContainerType.pkASN)
                    {
                        // An ASN key holds parallel lists in which Keys[i] belongs to
                        // SubjectKeyIdentifiers[i]. The matched entry becomes the certificate's
                        // container, and the certificate is added to the key's list once.
                        for(int i=0; i<key.Keys.Count; i++)
                        {
                            byte[] keyData = key.Keys[i];
                            string keyId = key.SubjectKeyIdentifiers[i];
                            if (cert.SubjectKeyId.Equals(keyId))
                            {
                                cert.SetContBuf(keyData, key.FileName);
                                key.SetCertificate(cert.CertBuf);
                                if(!key.Certificates.Contains(cert))
                                    key.Certificates.Add(cert);
                            }
                        }
                    }
                    else
                    {
                        // For other key types the certificate decides by whether it accepts the
                        // key bytes as its container.
                        if (cert.SetCont(key.Key, key.FileName))
                        {
                            key.SetCertificate(cert.CertBuf);
                            if (!key.Certificates.Contains(cert))
                                key.Certificates.Add(cert);
                        }
                    }
                }
            }
            // Returns the local list rather than SecretKeys, with the same keys in the same order.
            return LS;
        }

        public static string Encrypt(string data)
        {
            // Empty input, no server certificate or no active key gives an empty string without
            // calling the provider.
            if (string.IsNullOrEmpty(data) || ServerCert == null || Cert == null)
            {
                return string.Empty;
            }

            return Encrypt(data, Cert, ServerCert, Cert.Pass);
        }

        private static string Encrypt(string data, KeyItem keyuser, KeyItem keyserv, string pass)
        {
            byte[] finDat = Encoding.UTF8.GetBytes(data);
            byte[] password = Encoding.UTF8.GetBytes(pass);

			// The payload is encrypted with the user's key toward the server certificate's bytes.
			// keyuser is passed by ref as a parameter, so a replacement made by the provider does
			// not reach Cert.
			byte[] cert = keyserv.CertBuf;
            byte[] data2 = Provider.EncryptData(finDat, ref keyuser, password, cert);
            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        /// <summary>
        /// Works like Encrypt, but the recipient certificate comes as bytes from the caller and
        /// ServerCert is not consulted.
        /// </summary>
        public static string EncryptP7E(string data, byte[] servcert)
        {
            return EncryptP7E(data, Cert, servcert, Core.Crypto.Cert.Pass);
        }

        private static string EncryptP7E(string data, KeyItem keyuser, byte[] keyserv, string pass)
        {
            byte[] finDat = Encoding.UTF8.GetBytes(data);
            byte[] password = Encoding.UTF8.GetBytes(pass);

            byte[] data2 = Provider.EncryptDataP7E(finDat, ref keyuser, password, keyserv);
            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        public static string Decrypt(string data)
        {
            // Uses the same guard as Encrypt, so it returns empty when ServerCert is null even
            // though only Cert is used to decrypt.
            if (string.IsNullOrEmpty(data) || ServerCert == null || Cert == null)
            {
                return string.Empty;
            }

            return Decrypt(data, Cert, Cert.Pass);
        }

        private static string Decrypt(string data, KeyItem key, string pass)
        {
            // The input must be Base64, and the decrypted bytes are read back as UTF-8, mirroring
            // Encrypt.
            byte[] finDat = Convert.FromBase64String(data);

            byte[] password = Encoding.UTF8.GetBytes(pass);
            byte[] data2 = Provider.GetOriginal(finDat, ref key, password);

            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return System.Text.Encoding.UTF8.GetString(data2, 0, data2.Length);
        }

        public static string Sign(string data)
        {
            // Needs only an active key; ServerCert is not checked.
            if (string.IsNullOrEmpty(data) || Cert == null)
            {
                return string.Empty;
            }

            return Sign(data, Cert, Cert.Pass);
        }

        private static string Sign(string data, KeyItem key, string pass)
        {
            byte[] password = Encoding.UTF8.GetBytes(pass);
            // Signs the UTF-8 bytes. The result is Base64, or empty when the provider returns
            // nothing.
            byte[] data2 = Provider.SignData(Encoding.UTF8.GetBytes(data), ref key, password);

            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        public static string SignUA1(string data)
        {
            if (string.IsNullOrEmpty(data) || Cert == null)
            {
                return string.Empty;
            }

            // Cert need not be able to sign. GetSignKey picks the first loaded certificate that
            // accepts Cert.Pass and can sign, and the password is copied onto that key.
            KeyItem key = GetSignKey(Cert.Pass);
            key.Pass = Cert.Pass;
            return SignUA1(data, key, key.Pass);
        }

        /// <summary>
        /// Uses the caller's key and its own Pass field; Cert is not involved.
        /// </summary>
        public static string SignUA1(KeyItem key, string data)
        {
            if (string.IsNullOrEmpty(data) || key == null)
            {
                return string.Empty;
            }

            return SignUA1(data, key, key.Pass);
        }

        private static string SignUA1(string data, KeyItem key, string pass)
        {
            byte[] password = Encoding.UTF8.GetBytes(pass);
            // Signs the UTF-8 bytes with the provider's UA1 routine and returns Base64, or empty
            // for a null or empty result.
            byte[] data2 = Provider.SignDataUA1(Encoding.UTF8.GetBytes(data), ref key, password);

            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        public static string SignP7S(string data)
        {
            if (string.IsNullOrEmpty(data) || Cert == null)
            {
                return string.Empty;
            }
            return SignP7S(data, Cert, Cert.Pass);
        }

        public static string SignP7S_1251(string data)
        {
            if (string.IsNullOrEmpty(data) || Cert == null)
            {
                return string.Empty;
            }
            return SignP7S_1251(data, Cert, Cert.Pass);
        }

        public static string SignP7S(byte[] data)
        {
            if (data == null || (data != null && data.Length == 0))
            {
                return string.Empty;
            }
            // Unlike the other wrappers, this passes Cert itself by ref, so the provider may
            // replace the active key. The byte data is signed as given, with no text encoding.
            byte[] password = Encoding.UTF8.GetBytes(Cert.Pass);
            byte[] data2 = Provider.SignP7S(data, ref Cert, password);

            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        /// <summary>
        /// Uses the caller's key and its Pass field rather than Cert.
        /// </summary>
        public static string SignP7S(KeyItem key, string data)
        {
            if (string.IsNullOrEmpty(data) || key == null)
            {
                return string.Empty;
            }

            return SignP7S(data, key, key.Pass);
        }

        private static string SignP7S(string data, KeyItem key, string pass)
        {
            byte[] password = Encoding.UTF8.GetBytes(pass);
            byte[] data2 = Provider.SignP7S(Encoding.UTF8.GetBytes(data), ref key, password);

            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        private static string SignP7S_1251(string data, KeyItem key, string pass)
        {
            // Both the password and the data are encoded as windows-1251, so non-ASCII text gives
            // different bytes than in the UTF-8 overloads. A Cyrillic letter is one byte here and
            // two in UTF-8, and the password bytes change the same way.
            Encoding enc1251 = Encoding.GetEncoding("windows-1251");
            byte[] password = enc1251.GetBytes(pass);
            byte[] data2 = Provider.SignP7S(enc1251.GetBytes(data), ref key, password);

            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        public static void ParseP7S(byte[] signed, out List<byte[]> certs, out byte[] data)
        {
            certs = new List<byte[]>();
            // Asks for certificates by index, starting at 0, until the library returns null, so
            // certs holds them in index order. A signature with no certificates gives an empty
            // list.
            int numCert = 0;
            byte[] cert = CSP.getSignedDataCertificate(signed, numCert);
            while (cert != null)
            {
                certs.Add(cert);
                numCert++;
                cert = CSP.getSignedDataCertificate(signed, numCert);
            }

            // The signed content is fetched separately, after the certificate loop.
            data = CSP.getSignedDataContent(signed);
        }

        public static byte[] ConvertDALNEZAKey(byte[] key, byte[] cert, string pass)
        {
            byte[] result = null;
            byte[][] converted_block = null;
            try
            {
                // Only the first converted block is returned, as a copy. Any exception from the
                // conversion or the copy yields null.
                converted_block = CSP.ConvertDALNEZAContainerToUC(key, Encoding.UTF8.GetBytes(pass), cert);
                result = new byte[converted_block[0].Length];
                Array.Copy(converted_block[0], result, converted_block[0].Length);
            }
            catch (Exception ex)
            {
            }
            return result;
        }

        public static string SignExternal(string data, KeyItem key, string pass)
        {
            // A null key gives an empty string without calling the provider.
            if (key == null)
            {
                return string.Empty;
            }

            byte[] password = Encoding.UTF8.GetBytes(pass);
            byte[] data2 = Provider.SignExternalData(Encoding.UTF8.GetBytes(data), ref key, password);

            // Only null is tested here, so an empty provider result still becomes an empty Base64
            // string.
            if (data2 != null)
            {
                return Convert.ToBase64String(data2);
            }

            return string.Empty;
        }

        public static string SymmetricEncrypt(string data)
        {
            // Without a session key the data is returned as given, unencrypted.
            if (String.IsNullOrEmpty(Common.CurentUser.sessionKey))
            {
                return data;
            }

            return SymmetricEncrypt(data, Common.CurentUser.sessionKey);
        }

        public static string SymmetricEncrypt(string data, string key)
        {
            byte[] finDat = Encoding.UTF8.GetBytes(data);

            // The key string must be Base64. Its decoded bytes go to the provider, with true
            // selecting encryption.
            byte[] keyBytes = Convert.FromBase64String(key);

            byte[] data2 = Provider.Symmetric(finDat, true, keyBytes);
            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(data2);
        }

        public static string SymmetricDecrypt(string data)
        {
            // Without a session key the text is returned as given, matching the pass-through in
            // SymmetricEncrypt.
            if (String.IsNullOrEmpty(Common.CurentUser.sessionKey))
            {
                return data;
            }

            return SymmetricDecrypt(data, Common.CurentUser.sessionKey);
        }

        public static string SymmetricDecrypt(string data, string key)
        {
            // Both the key and the data are Base64-decoded, and false selects decryption. The
            // result is read as UTF-8.
            byte[] dat = Convert.FromBase64String(key);

            byte[] data2 = Provider.Symmetric(Convert.FromBase64String(data), false, dat);

            if (data2 == null || data2.Length == 0)
            {
                return string.Empty;
            }

            return System.Text.Encoding.UTF8.GetString(data2, 0, data2.Length);
        }

        public static bool ChangePass(string oldpwd, string newpwd)
        {
            // Returns false when no certificate is loaded or no key is active. Otherwise the
            // result comes from the active key's own ChangePass.
            if (!isHasKey || Cert == null)
            {
                return false;
            }

            byte[] oldpass = Encoding.UTF8.GetBytes(oldpwd);
            byte[] newpass = Encoding.UTF8.GetBytes(newpwd);

            return Cert.ChangePass(oldpass, newpass);
        }

        public static string Hash(string data)
        {
            // Takes the MD5 of the UTF-8 bytes and Base64-encodes it. The 16-byte digest always
            // gives 24 characters ending in "==".
            return Convert.ToBase64String(CryptoIO.MD5Core.GetHash(Encoding.UTF8.GetBytes(data)));
        }

        public static TUACertificateInfo GetCertInfo(byte[] cert)
        {
            // Copies the library's certificate info field by field into the app's own type,
            // building a new subject object from the library's subject.
            TUACertificateInfo tmp = new TUACertificateInfo();
            UACertificateInfo certInfo = CSPLibNET2.CSP.getCertificateInfo(cert);
            tmp.accessCaIssuers = certInfo.accessCaIssuers;
            tmp.accessCaRepository = certInfo.accessCaRepository;
            tmp.accessOCSP = certInfo.accessOCSP;
            tmp.accessTimeStamping = certInfo.accessTimeStamping;
            tmp.amount = certInfo.amount;
            tmp.authorityKeyIdentifier = certInfo.authorityKeyIdentifier;
            tmp.BasicConstraints = certInfo.BasicConstraints;
            tmp.CRLDistributionPoints = certInfo.CRLDistributionPoints;
            tmp.currencyCode = certInfo.currencyCode;
            tmp.dtBeg = certInfo.dtBeg;
            tmp.dtEnd = certInfo.dtEnd;
            tmp.exponent = certInfo.exponent;
            tmp.ExtKeyUsage = certInfo.ExtKeyUsage;
            tmp.hasLimitValue = certInfo.hasLimitValue;
            tmp.isQualified = certInfo.isQualified;
            tmp.issuer = certInfo.issuer;
            tmp.issuerID = certInfo.issuerID;
            tmp.KeyUsage = certInfo.KeyUsage;
            tmp.serialNumber = certInfo.serialNumber;
            tmp.subject = new TUASubjectInfo();
            tmp.subject.Adres = certInfo.subject.Adres;
            tmp.subject.DRFO = certInfo.subject.DRFO;
            tmp.subject.EDRPOU = certInfo.subject.EDRPOU;
            tmp.subject.Email = certInfo.subject.Email;
            tmp.subject.GivenName = certInfo.subject.GivenName;
            tmp.subject.Name = certInfo.subject.Name;
            tmp.subject.Obl = certInfo.subject.Obl;
            tmp.subject.OrganizationalUnitName = certInfo.subject.OrganizationalUnitName;
            tmp.subject.OrganizationName = certInfo.subject.OrganizationName;
            tmp.subject.PostalCode = certInfo.subject.PostalCode;
            tmp.subject.Qualifier = certInfo.subject.Qualifier;
            tmp.subject.Rayon = certInfo.subject.Rayon;
            tmp.subject.SerialNumber = certInfo.subject.SerialNumber;
            tmp.subject.Surname = certInfo.subject.Surname;
            tmp.subject.Tel = certInfo.subject.Tel;
            tmp.subject.Title = certInfo.subject.Title;
            tmp.subjectKeyIdentifier = certInfo.subjectKeyIdentifier;
            return tmp;
        }

        public static bool CreateSecretKey(string lname, string fname, string mname, string drfo,
            string region, string city, string index, string address, string phone, string mail,
            string bpass, string spass, out List<string> files, out byte[] requests, out byte[] requestc,
            out string fsIdentifier, out string fcIdentifier)
        {
            // ok is never set to false, so the method returns true unless a call throws.
            bool ok = true;

            int modulLength = 9; // 512
            // gen_num is an int derived from the current time string. All four file names and both
            // subject serial numbers share it.
            int gen_num = new Gost34311Hasher().EvalHash(Encoding.UTF8.GetBytes(DateTime.Now.ToString())).GetHashCode();

            // Names join drfo, FS or FC, and gen_num. With drfo "X" and gen_num 42, the signing
            // key is CertFolder/XFS_42.ZS2 and its request is XFS_42.PCK.
            string sign_key = Config.PlatformInfo.CertFolder + "/" + drfo + "FS_" + gen_num + ".ZS2";
            string crypt_key = Config.PlatformInfo.CertFolder + "/" + drfo + "FC_" + gen_num + ".ZS2";
            
            string sign_req = Config.PlatformInfo.CertFolder + "/" + drfo + "FS_" + gen_num + ".PCK";
            string crypt_req = Config.PlatformInfo.CertFolder + "/" + drfo + "FC_" + gen_num + ".PCK";

            // files lists the signing key, signing request, encryption key and encryption request,
            // in that order. Only the two .ZS2 paths are written here.
            List<string> flist = new List<string>();
            flist.Add(sign_key);
            flist.Add(sign_req);
            flist.Add(crypt_key);
            flist.Add(crypt_req);

            files = flist;

            // The signing and encryption requests share every subject field except SerialNumber
            // and KeyUsage. The signer's serial uses gen_num + 1, so gen_num 42 gives X_43 for
            // signing and X_42 for encryption.
            UARequestInfo signatory = new UARequestInfo()
            {
                exponent = 6,
                amount = 1,
                currencyCode = "UAH",
                isQualified = true,
                KeyUsage = 192,
                ExtKeyUsage = 2097152,
                hasLimitValue = true,
                subject =
                {
					Title = "󠀀",
					Name = "" + lname + " " + fname + (((mname).Length != 0) ? (" " + mname) : ("")),
					GivenName = "" + fname + " " + mname,
					Obl = region,
					Rayon = city,
					PostalCode = index,
					Surname = lname,
					DRFO = drfo,
					Adres = address,
					SerialNumber = "" + drfo + "_" + ((gen_num+1).ToString())
                }
            };

            UARequestInfo encrypter = new UARequestInfo()
            {
                exponent = 6,
                amount = 1,
                currencyCode = "UAH",
                isQualified = true,
                KeyUsage = 8,
                ExtKeyUsage = 2097152,
                hasLimitValue = true,
                subject =
                {
					Title = "󠀀",
					Name = "" + lname + " " + fname + (((mname).Length != 0) ? (" " + mname) : ("")),
					GivenName = "" + fname + " " + mname,
					Obl = region,
					Rayon = city,
					PostalCode = index,
					Surname = lname,
					DRFO = drfo,
					Adres = address,
					SerialNumber = "" + drfo + "_" + gen_num
                }
            };

            // Both private keys are protected with spass.
            ContRequestBlock block_signatory = CSP.createSimpleCertRequest(signatory, modulLength, Encoding.UTF8.GetBytes(spass));
            ContRequestBlock block_encrypter = CSP.createSimpleCertRequest(encrypter, modulLength, Encoding.UTF8.GetBytes(spass));

            // In demo mode no key file is written, but the requests and identifiers are still
            // returned.
            if (Common.CurentUser.authType != Common.AuthType.Demo)
            {
                Config.PlatformInfo.FileWriteAllBytes(sign_key, GetSkBuffer(block_signatory));
            }

            if (Common.CurentUser.authType != Common.AuthType.Demo)
            {
                Config.PlatformInfo.FileWriteAllBytes(crypt_key, GetSkBuffer(block_encrypter));
            }

            // The subject key identifiers are read back from the generated requests and returned
            // beside the raw request bytes.
            UARequestInfo signinfo = CSP.getUARequestInfo(block_signatory.request);
            UARequestInfo cryptinfo = CSP.getUARequestInfo(block_encrypter.request);

            fsIdentifier = signinfo.subjectKeyIdentifier;
            fcIdentifier = cryptinfo.subjectKeyIdentifier;

            requests = block_signatory.request;
            requestc = block_encrypter.request;

            return ok;
        }

        private static byte[] GetSkBuffer(ContRequestBlock block)
        {
            // Capacity is the header length plus the container length plus 1024 spare bytes. The
            // stream still grows if more is written.
            MemoryStream ms = new MemoryStream(Envelope.QLB_PRIVATE_KEY.Length + block.cont.Length + 1024);

            UARequestInfo info = CSP.getUARequestInfo(block.request);

            // Layout is the QLB private-key header, then the length-prefixed container, then the
            // length-prefixed subject key identifier, then a length-prefixed descriptive name.
            EnvelopeOutputStream env = new EnvelopeOutputStream(ms);
            env.Write(Envelope.QLB_PRIVATE_KEY);
            env.WriteBufIntSize(block.cont);
            env.WriteStrIntSize(info.subjectKeyIdentifier);

            try
            {
				// The name is built from the request's subject fields as semicolon-separated
				// key=value pairs. If building it raises a CryptoLibException, the name is left
				// out and the buffer ends after the identifier.
				string name = ((new StringBuilder(1024).Append("CN=" + global::CryptoIO.Util.GetStr(info.subject.Surname) + " " + global::CryptoIO.Util.GetStr(info.subject.GivenName) + ";").Append("T=" + global::CryptoIO.Util.GetStr(info.subject.Title) + ";").Append("C=UA;").Append("O=" + global::CryptoIO.Util.GetStr(info.subject.OrganizationName) + ";").Append("OU=" + global::CryptoIO.Util.GetStr(info.subject.EDRPOU) + ";").Append("Qualifier=" + global::CryptoIO.Util.GetStr(info.subject.Qualifier) + ";").Append("SN=" + global::CryptoIO.Util.GetStr(info.subject.Surname) + ";").Append("GN=" + global::CryptoIO.Util.GetStr(info.subject.GivenName) + ";").Append("Postal code=" + global::CryptoIO.Util.GetStr(info.subject.PostalCode) + ";").Append("L=" + global::CryptoIO.Util.GetStr(info.subject.Rayon) + ";").Append("P=" + global::CryptoIO.Util.GetStr(info.subject.Obl) + ";").Append("Postal address=" + global::CryptoIO.Util.GetStr(info.subject.Adres) + ";").Append("Serial number=" + global::CryptoIO.Util.GetStr(info.subject.SerialNumber) + ";"))).ToString();
                env.WriteStrIntSize(name.ToString());
			}
			catch(CryptoLibException)
			{
			}

			// The bytes are taken from the stream before it is disposed.
			byte[] array = ms.ToArray();
			ms.Dispose();
			env.Dispose();

			return array;
		}

		public static KeyItem GetSignKey(string pass)
		{
			// Returns the first loaded certificate that accepts pass and can sign, or null. The
			// password check runs on each certificate before its capability is tested.
			KeyItem res = null;

			byte[] password = Encoding.UTF8.GetBytes(pass);

			foreach (KeyItem cert in UserCerts)
			{
				if (cert.Check(password) == KeyItem.CheckResult.OK && cert.CanSign)
				{
					res = cert;
					break;
				}
			}

			return res;
		}

		public static KeyItem GetCryptKey(string pass)
		{
			// Runs the same search as GetSignKey, but for a certificate that can encrypt, and
			// returns null when none qualifies.
			KeyItem res = null;

			byte[] password = Encoding.UTF8.GetBytes(pass);

			foreach (KeyItem cert in UserCerts)
			{
				if (cert.Check(password) == KeyItem.CheckResult.OK && cert.CanCrypt)
				{
					res = cert;
					break;
				}
			}

			return res;
		}
    }
}
