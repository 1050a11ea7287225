using System;
using System.Text;
using System.Linq;

namespace CSPLibNET2
{
#if CSPLIB_DUPLICATE
public class SingleResponse : Sequence  {

		public CertificateId	certID=new CertificateId();
		public Choice  certStatus	= new Choice();
				public Null statusGood= new  Null();
				public RevokedInfo statusRevoked = new RevokedInfo();
				public AnyToken statusUnknown = new AnyToken();
		public Time		thisUpdate= new Time( true );
		public Time		nextUpdate= new Time( true );
		public ObjectTokenList		extensions=new ObjectTokenList();

		public SingleResponse() {
			add(certID);
			// Status choice alternatives are context tags 0, 1 and 2; the masked filters for good
			// and unknown accept either tag form.
			add(
				certStatus
					.add(Token.IMPLICIT(0x11F80,statusGood))
					.add(Token.IMPLICIT(0xA1,statusRevoked))
					.add(Token.IMPLICIT(0x1DF82,statusUnknown))
				);
			add(thisUpdate);
			// nextUpdate and extensions are wrapped as explicit context tags 0 and 1 and marked
			// optional, so they are encoded only when set.
			add(Token.EXPLICIT(0x80,nextUpdate.optional()));
			add(Token.EXPLICIT(0x81,extensions.of(Certificate.ExtensionToken).optional()));
		}

		override public object Clone() {
			// Clone returns a fresh, empty instance rather than a copy of field values; the same
			// holds for the other Clone overrides built this way.
			return new SingleResponse();
		}


		public static new SingleResponse factory = new SingleResponse();
}
	/// <summary>
	///  RFC3385  SPURI
	/// </summary>
	public class SPuri : AnyString {
		public SPuri() {
			
		}

		public SPuri(string _uri) {
			// A URI given here is always stored as UTF8String and marked present so it is encoded.
			hastag=(int)UniversalTag.UTF8STRING;
			value=_uri;
			this.updated();
		}

		public static new string getoid() {
			return "1.2.840.113549.1.9.16.5.1";
		}

		public override object Clone() {
			return new SPuri();
		}
	}
	/// <summary>
	///  RFC3385 User Notice
	/// </summary>
	public class SPUserNotice : Sequence {
		public Sequence noticeRef = new Sequence();
		public AnyString Organization= new AnyString();
		public Sequence noticeNumbers = new Sequence();
		public AnyString explicitText = new AnyString();
	
		public SPUserNotice() {
			// The notice reference and explicit text are both optional; a user notice made with
			// the text constructor carries only the explicit text.
			add(noticeRef.add(Organization).add(noticeNumbers).optional());
			add(explicitText.optional());
		}

		public SPUserNotice(string text) : this() {
			settext(text);
		}

		internal SPUserNotice settext(string text) {
			explicitText.hastag=(int)UniversalTag.UTF8STRING;
			explicitText.value=text;
			explicitText.updated();
			return this;
		}

		public static new string getoid() {
			return "1.2.840.113549.1.9.16.5.2";
		}

		public override object Clone() {
			return new SPUserNotice();
		}
	}

	public class  SubjectDirectoryAttributesExt : Extension {
	
		internal ObjectTokenList par=new ObjectTokenList();

		public SubjectDirectoryAttributesExt() {
		    content=par;
		}

		override public object Clone() {
			return new SubjectDirectoryAttributesExt();
		}

		public static new string getoid() {
			return Codec.ExtOID(9);
		}

		public string get(string _oid) {
			AttributeValues av=(AttributeValues)par.get(_oid,0);
			// Returns null when the attribute is absent, so callers must check before use.
			if (av==null) {
				return null;
			}
			return av.getvalues();
		}

		public void put( string _oid, string s) {
			// A null value is ignored, so no empty attribute entry is created for it.
			if (s!=null) ((AttributeValues)par.put(_oid)).putvalue(s);
		}

		public static new SubjectDirectoryAttributesExt factory = new SubjectDirectoryAttributesExt();
	}

	public class SubjectKeyIdentifierExt : Extension {

		internal OctetString id= new OctetString();

		public SubjectKeyIdentifierExt()  {
		    content=id;
		}

		override public object Clone() {
			return new SubjectKeyIdentifierExt();
		}

		public static new string getoid() {
			return Codec.ExtOID(14);
		}

		public static new SubjectKeyIdentifierExt factory=new SubjectKeyIdentifierExt();
	}
#endif

	/// <summary>
	/// Implementation of RFC 3217 Triple-DES key wrap
	/// </summary>
	internal class TDEAKeyWrapper : Null, Interface.Cypher {

		byte[] iv1_tdea_data ={
			0x4A, 0xDD, 0xA2, 0x2C, 0x79, 0xE8, 0x21, 0x05,  
		};
		public byte[] Encrypt(byte[] data, byte[] key) {
			// Wrapping order: append the first 8 SHA-1 bytes of the key as a check value, encrypt
			// with a random 8-byte IV, prepend that IV, reverse all bytes, then encrypt again
			// under the fixed IV.
			byte[] cm=data;
			byte[] cek=key;
			int sl=8;
			byte[] cmsha1=new BaseHasher(MessageDigest.DigestType.SHA1).EvalHash(cm);
			byte[] tmp1= new byte[cm.Length+sl];

			Utils.bytearraycopy(cm,0,tmp1,0,cm.Length);
			Utils.bytearraycopy(cmsha1,0,tmp1,cm.Length,sl);

			DESCypher iv8cs=new DESCypher(1,true,false);
			byte[] s8=new Dstu4145Rng().NextBytes(sl);

			iv8cs.setValue(s8);
			// The random IV is prepended before the byte reversal, so the outer layer covers both
			// the IV and the inner ciphertext.
			byte[] tmp2=Utils.reverse(Utils.arrayconcat(s8,iv8cs.Encrypt(tmp1,cek)));
			iv8cs.setValue(iv1_tdea_data);
			return iv8cs.Encrypt(tmp2,cek);
		}

		/// <summary>
		/// Decrypt
		/// </summary>
		/// <param name="data">cryptogram to decrypt</param>
		/// <param name="key">key encryption key</param>
		/// <returns></returns>
		public byte[] Decrypt(byte[] data,byte[] key) {
			byte[] kek=key;
			DESCypher iv8cs= new DESCypher(1,true,false);
			iv8cs.setValue(iv1_tdea_data);
			// Steps run in reverse order of Encrypt: outer decrypt under the fixed IV, undo the
			// reversal, then take the first 8 bytes as the inner IV.
			byte[] tmp1=Utils.reverse(iv8cs.Decrypt(data,kek));
			byte[] s8=Utils.subarray(tmp1,0,8);
			byte[] tmp2=Utils.subarray(tmp1,8,tmp1.Length-8);
			iv8cs.setValue(s8);
			byte[] tmp3=iv8cs.Decrypt(tmp2,kek);
			byte[] cm=Utils.subarray(tmp3,0,tmp3.Length-8);
			byte[] cmsha1=Utils.subarray(tmp3,tmp3.Length-8,8);
			byte[] v1=new BaseHasher(MessageDigest.DigestType.SHA1).EvalHash(cm);
			v1=Utils.subarray(v1,0,8);
			// A check-value mismatch means a wrong key or a damaged cryptogram; the content key is
			// never returned in that case.
			if (!Utils.Equals(cmsha1,v1)) throw new CryptoLibException(CryptoLibErrors.WRONG_MAC,"TDEAKeyWrapper wrapped key invalid");
			return cm;
			
		}

		public static new string getoid() {
			return "1.2.840.113549.1.9.16.3.6";
		}

		string Interface.Cypher.getCypherOID() {
			return getoid();
		}

		int Interface.Cypher.GetKeyLength() {
			// Three 8-byte DES keys, 24 bytes in all.
			return 3*8;  //192 bit
		}
		public static new TDEAKeyWrapper factory = new TDEAKeyWrapper();

		override public object Clone() {
			return new TDEAKeyWrapper();
		}
	}

#if CSPLIB_DUPLICATE
	public class Time : AnyString {

		/// <summary>
		/// The default form accepts either UTCTime or GeneralizedTime on decode and writes
		/// GeneralizedTime.
		/// </summary>
		public Time() :base((1<<(int)UniversalTag.UTCTIME)|(1<<(int)UniversalTag.GENERALIZEDTIME),(int)UniversalTag.GENERALIZEDTIME) {
		}

		public Time(bool generalized) : base(1<<(generalized
											   ?(int)UniversalTag.GENERALIZEDTIME
											   :(int)UniversalTag.UTCTIME),
											 generalized
											   ?(int)UniversalTag.GENERALIZEDTIME
											   :(int)UniversalTag.UTCTIME) {
		}

		override public object Clone() {
			return new Time();
		}

		/// <summary>
		/// Returns the time in normalized form
		/// </summary>
		public string getTime() {
			// Values are always padded to seconds, so readers see one layout whichever form was
			// decoded.
			return normalizeTime(value,hastag!=(int)UniversalTag.UTCTIME);
		}

		public void setTime(string normalizedTime) {
			if (hastag==(int)UniversalTag.UTCTIME) {
				if (IsGeneralizedTime(normalizedTime)) normalizedTime=normalizedTime.Substring(2);
			} else {
				if (!IsGeneralizedTime(normalizedTime)) {
					// Two-digit years below 50 become 20xx, the rest 19xx: "491231235959Z" becomes
					// "20491231235959Z".
					normalizedTime=normalizedTime[0]<'5'?"20"+normalizedTime:"19"+normalizedTime;
				}
			}
			setValue(normalizedTime);
		}

		public static bool IsGeneralizedTime(string normalizedTime) {
			// Only a string with more than 12 digits before the zone mark and a "19" or "20"
			// prefix counts as generalized.
			if (baseTimeLength(normalizedTime)>12) {
				string firstpart=normalizedTime.Substring(0,2);
				if (firstpart=="20" || firstpart=="19") return true;
			}
			return false;
		}

		public static int baseTimeLength(string time) {
			char[] delim ={
							  (char)('+'	),
							  (char)('-'	),
							  (char)('Z'	),
						  };

			// The zone mark ends the base part; with no '+', '-' or 'Z' the whole string counts.
			int b=time.IndexOfAny(delim);
			if (b>=0) return b;
			return time.Length;
		}

		public static string normalizeTime(string value, bool isGeneralizedTime) {
			string tm=value;
			//XXXXXZ or +|- to XXXXXX00Z or +|- 
			int blen=baseTimeLength(tm);

			if (!isGeneralizedTime) {
					// A UTCTime missing seconds gets "00": "0912312359Z" becomes "091231235900Z".
					return (blen!=10)?tm:tm.Substring(0,blen)+"00"+tm.Substring(blen);
			}

			//XXXXXZ to XXXXXX0000Z
			if (blen==10) return tm.Substring(0,blen)+"0000"+tm.Substring(blen);

			//XXXXXXZ to XXXXXX00Z
			if (blen==12) return tm.Substring(0,blen)+"00"+tm.Substring(blen);

			// seconds already present
			if (blen==14) return tm;

			//drop millis to sec
			if (blen==18) return tm.Substring(0,blen-4)+tm.Substring(blen);

			return tm;
		}

		public void setValue(string t) {
			value=t;
			updated();
		}

		public string getValue() {
			return value;
		}
		
	}

	/// <summary>
	///  Models any RFC 3161 time stamp attribute value: content or signature one
	/// </summary>
	public class TimeStamp : AttributeValues,Interface.StoreOid {

		public ObjectToken stamp=new ObjectToken();

		internal  string oid;

		public TimeStamp(string oidvalue) {
			add(stamp);
			oid=oidvalue;
		}

		public virtual string getOID() {
			return oid;
		}

		public virtual void setOID(string oidvalue) {
			oid=oidvalue;
		}

		public TimeStamp(string oidvalue, TimeStampResp tsresp) {
			add(stamp);
			oid=oidvalue;
			// The token is copied from the response info, so later changes to the response do not
			// touch this attribute.
			stamp.CopyFrom(tsresp.info);
		}
		
		
		public TimeStamp(string oidvalue, byte[] encodedToken) {
			add(new EncodedToken(encodedToken));
			oid=oidvalue;
		}

		public TimeStampResp getTSresponse() {
			TimeStampResp result=new TimeStampResp();
			result.info.CopyFrom(stamp);
			return result;
		}

		public override object Clone() {
			return new TimeStamp(oid);
		}

		public static  string ContentTSOid="1.2.840.113549.1.9.16.2.20";
		public static  string SignatureTSOid="1.2.840.113549.1.9.16.2.14";

		public static TimeStamp ContentTSFactory= new TimeStamp(ContentTSOid);
		public static TimeStamp SignatureTSFactory = new TimeStamp(SignatureTSOid);

	}

	/// <summary>
	/// Models a RFC 3161 time stamp request
	/// </summary>
	public class TimeStampReq : Sequence {
        public ShortInteger version = new ShortInteger();
        public MessageImprint message = new MessageImprint();
        public ObjectIdentifier reqPolicy = new ObjectIdentifier();
        public LongInteger nonce = new LongInteger();
        public Boolean certReq = new Boolean();
        public ObjectTokenList extensions = new ObjectTokenList();

        public TimeStampReq(): base() {
            add(version);
            add(message);
            add(reqPolicy.optional());
            add(nonce.optional());
            add(certReq.optional());
            // The extensions element carries implicit context tag 0 and is optional twice over, so
            // it is left out unless set.
            add(Token.IMPLICIT(0xA0, extensions.optional()).optional());
            // Defaults are version 1 and certReq false; certReq stays absent until SetIncludeCert
            // marks it present.
            version.value = 1;
            certReq.value = false;
        }

        override public object Clone() {
			return new TimeStampReq();
		}

		public void SetNonce(byte[] nonceValue) {
			nonce.value=nonceValue;
			nonce.updated();
		}
		public void SetIncludeCert() {
			certReq.value=true;
			certReq.updated();
		}

		public void Import(byte[] hash, string digestOid) {
			message.alg.CreateObject(digestOid);
			message.param.value=hash;
			message.param.updated();
		}

		public void Import(byte[] hash, ObjectToken digest) {
			message.alg.CopyFrom(digest);
			message.param.value=hash;
			message.param.updated();
		}

		public static new TimeStampReq factory = new TimeStampReq();
}
	/// <summary>
	/// Models a RFC 3161 time stamp response
	/// </summary>
	public class TimeStampResp : Sequence {

		public PKIStatusInfo status = new PKIStatusInfo();
		public ObjectToken info=new ObjectToken	();


		public TimeStampResp() {
			add(status).add(info.optional());
		}

		override public object Clone() {
			return new TimeStampResp();
		}

		public UATSInfo getUATSInfo() {
			UATSInfo ti = new UATSInfo();
			ti.status=status.code.value;
			// With no failure info present the result reports 0.
			if(!status.failinfo.isupdated())
				ti.failInfo=0;
			else
				ti.failInfo=status.failinfo.value;
			if (info.isupdated()&& info.hasObject()) {
				Codec cdc=info.getObject();
				if((cdc!=null)&& (cdc is CMSSignedData))    //check for signeddata
				{
					CMSSignedData sd=(CMSSignedData)cdc;
					if (sd.contentInfo.hasObject()&& sd.contentInfo.getObject() is TSTInfo) {
						TSTInfo tsti=(TSTInfo)sd.contentInfo.getObject();
						ti.hash=tsti.message.param.value;
						ti.genTime=tsti.genTime.getTime();
						ti.serialNumber=Codec.toHexString(tsti.serialNumber.value);
						if (tsti.nonce.isupdated()) ti.nonce=tsti.nonce.value;
					}
					if (sd.signerInfos.count()>0) {
						SignerInfo si=(SignerInfo)sd.signerInfos.at(0);
						if (si!=null) {
							// Index 0 is issuer and serial number, index 1 the subject key
							// identifier; anything else throws.
							switch (si.sid.index){
								//issuer and serial number
								case 0:
									ti.signerIssuer=Certificate.getUASubjectInfo(si.sid.name);
									ti.signerSerialNumber=Codec.toHexString(si.sid.sn.value);
									break;
								//subject key identifier
								case 1:
									ti.signerKeyIdentifier=Codec.toHexString(si.sid.id.value);
									break;
								default:
									throw new CryptoLibException(CryptoLibException.ErrorID.TS_Unknown_SID,"TimeStampResp.VerifySignature: No signer identification ");
							};
						}
					}
					if (sd.certificates.count()>0) ti.includedCert=sd.certificates.at(0).getEncoded();
				}
			}
			return ti;
		}

		public void setUATSInfo(UATSInfo ti, TimeStampReq req, Certificate tsa, Interface.PrivateKeyInfo tsakey,byte[] encodedCertificate=null) {
			status.code.value=ti.status;
			status.failinfo.value=ti.failInfo;
			// Status 0 means granted; only then is a signed token built, otherwise the info is
			// freed so the response carries status alone.
			if (ti.status==0) {
					CMSSignedData signeddata=new CMSSignedData();
					signeddata.storeContent=true;
					signeddata.includeCert=false;
					info.setObject(CMSSignedData.getoid(),signeddata);
					TSTInfo tstoken=new TSTInfo();
					tstoken.useCMS=true;
					signeddata.contentInfo.setObject(TSTInfo.getoid(),tstoken);
					tstoken.message.CopyFrom(req.message);
					tstoken.genTime.setTime(ti.genTime);
					// The request nonce is echoed only when the request had one.
					if (req.nonce.isupdated()) {
						tstoken.nonce.value=req.nonce.value;
						tstoken.nonce.updated();
					}
					if (req.certReq.isupdated() && req.certReq.value) signeddata.includeCert=true;
					tstoken.serialNumber.value=Utils.load(ti.serialNumber);
					// Signing comes last, after the token content is complete, so the signature
					// covers every field set above.
					signeddata.SetSignature(tsakey,tsa,null,null,encodedCertificate);
			}else {
				info.FreeObject();
			}
		}


		public bool VerifySignature(Certificate signer) {
			// Throws when the info holds something other than CMSSignedData, rather than reporting
			// it as missing.
			CMSSignedData sd=(CMSSignedData)info.getObject();
			if (sd!=null) return sd.VerifySignature(signer);
			throw new CryptoLibException(CryptoLibException.ErrorID.TS_Response_Information_Unavailable,"TimeStampResp.VerifySignature: response info not available");
		}

        public static TimeStampResp factory = new TimeStampResp();

	}
#endif
public class Token : Codec {

		public const byte fOptional = 1;
		public const byte fOptionalSkipped = 2;
		public const byte fNoHeader = 8;
		public byte hastag;
		public byte tag;
		public byte mask;
		public byte flags;
		
		public byte unused;

		/// <summary>
		/// Token copy constructor
		/// </summary>
		/// <param name="a">source token</param>
		protected internal Token(Token a) {
			hastag=a.hastag;
			tag= a.tag;
			mask=a.mask;
			flags=a.flags;
			unused=a.unused;
		}

		override public object Clone() {
			return new Token(this);
		}

		protected internal Token() {}

		/// <summary>
		/// Decodes token length field, returns raw bytesource of content
		/// </summary>
		/// <param name="bt"></param>
		/// <returns></returns>
		public bytesource getBody( bytesource bt) {
			hastag=bt.@get();
			int len=decodeLength(bt);
			// Only definite lengths are accepted; an indefinite length aborts the decode.
			if (len<0) throw new EDecode(bt,"indefinite length - conflict with DER !");
			// For BIT STRING the first content byte is the unused-bit count, so it is read apart
			// from the body and the length shrinks by one; putBody adds it back.
			if (hastag==Constants.BIT_STRING) {
				unused=bt.@get();
				len--;
			}
			return bt.@get(len);
		}

		/// <summary>
		/// Encodes tag, length and body
		/// </summary>
		/// <param name="buf"></param>
		/// <param name="body"></param>
		public void putBody(bytesink buf, bytesink body) {
			buf.append(hastag);
			if (hastag==Constants.BIT_STRING) {
				encodeLength(buf, body.length()+1);
				buf.append(unused);
			}else {
				encodeLength(buf,body.length());
			}
			buf.append(body);
		}

		/// <summary>
		/// Checks if expected tag is a match 
		/// </summary>
		/// <param name="trytag"></param>
		/// <returns></returns>
		public virtual bool tagExpected(byte trytag) {
			// Only bits covered by the mask are compared, which lets a filter accept both
			// primitive and constructed forms of one context tag.
			return (tag&mask)==(trytag&mask);
		}
		/// <summary>
		/// Decodes contained contents from bytesource
		/// </summary>
		/// <param name="src"></param>
		public virtual void DecodeBody( bytesource src) {}
		/// <summary>
		/// Encodes contained contents to buffer
		/// </summary>
		/// <param name="buf"></param>
		public virtual void EncodeBody(bytesink buf) {}
		/// <summary>
		/// Prints contents of token body
		/// </summary>
		/// <param name="buf"></param>
		/// <param name="indent"></param>
		public virtual void PrintBody(  StringBuilder buf, string indent) {
			buf.Append("?");
		}

		/// <summary>
		/// Decodes token from bytesource
		/// </summary>
		/// <param name="src"></param>
		/// <returns></returns>
		public override bytesource Decode(bytesource src) {
			int lsrced=src.offset();
			try {
				// An optional token that is missing at end of input or has a different next tag is
				// left marked skipped and yields an empty source, so the enclosing sequence moves
				// on to its next element.
				if (isoptional()) {
					if (src.eof() ||!tagExpected(src.peek())) {
						optional();
						return new bytesource();
					}
				}
				// The token is marked present before the header is read, so after a failed decode
				// it still reads as present.
				updated();
				bytesource body=getBody(src);
				// Compared after getBody so the tag actually read is checked against the expected
				// tag and mask.
				if (!tagExpected(hastag)) throw new ENoToken(body,hastag,tag);
				DecodeBody(body);
				return body;
			} catch (System.Exception ex) {
				// Every failure, including ENoToken, is wrapped in EDecode carrying the start
				// offset and element type for the error chain.
				throw new EDecode(src," offset "+lsrced+" in "+GetType()+" "+Codec.GetASNTagName(hastag)+" after \n"+ex);
			}
		}
		/// <summary>
		/// Encodes token to buffer
		/// </summary>
		/// <param name="buf"></param>
		public override void Encode(bytesink buf) {
			try {
				// An optional token that was never updated writes nothing, which leaves absent
				// optional fields out of the encoding.
				if (!isoptional() || isupdated()) {
					bytesink tempbuf=new bytesink();
					EncodeBody(tempbuf);
					putBody(buf,tempbuf);
				}
			} catch (System.Exception ex) {
				throw new EEncode(Codec.GetASNTagName(hastag)+", "+ex);
			}
		}

		/// <summary>
		/// Prints token contents
		/// </summary>
		/// <param name="buf"></param>
		/// <param name="indent"></param>
		override public void Print(   StringBuilder buf,  string indent) {
			if (!isoptional() || isupdated()) {
				if ((flags & (int)fNoHeader)==0) {
					buf.Append(Codec.GetASNTagName(hastag)+" ");
				}
				PrintBody(buf,indent);
			}
		}

		/// <summary>
		/// Computes min length in bytes required to encode the given 
		/// value than can be encoded with a finte length field
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static int  BytePrecision(int value) {
			// Counts down from four bytes to the first non-zero high byte; for 300 (0x012C) it
			// returns 2, and for zero it returns 0.
			int byteWidth=4;
			for (;byteWidth>0;byteWidth--) {
				if(value>>(byteWidth-1)*8 != 0)break;
			}
			return byteWidth;
		}

		/// <summary>
		/// Decodes DER/BER up-to 32 bit integer length field 
		/// </summary>
		public static int decodeLength( bytesource bt) {
			// A short-form length is the low seven bits; with the high bit set they give the count
			// of following length bytes, and a count of zero means indefinite length, reported as
			// -1.
			byte lenfield=bt.@get();
			if ((lenfield&0x80)==0) return lenfield;
			int bytesLen = lenfield & 0x7F;
			if (bytesLen == 0) return -1; // An indefinite length
			int len = 0;
			while (bytesLen-- > 0) {
				// Refuses a fifth significant byte before shifting, so lengths stay within 32 bits
				// and "length overflow!" is raised instead of silently wrapping.
				if (len >> 24 != 0) {
					throw new EDecode(bt,"length overflow!");
				}
				len = (len << 8) | (bt.@get() & 0xFF);
			}
			return len;
		}
		/// <summary>
		/// Encodes ber length fields
		/// </summary>
		public static void encodeLength( bytesink bt, int length) {
			// Lengths up to 127 take one byte; larger ones take 0x80 plus a byte count, then the
			// big-endian bytes, so 300 encodes as 82 01 2C.
			if(length <= 127){  //single byte
				bt.append((byte)length);
				return;
			}
			bt.append((byte)(BytePrecision(length) |0x80));

			for(int i=BytePrecision(length);i>0;i--)  {
				bt.append((byte)(length >>(i-1)*8)); 
			}
		}

		/// <summary>
		/// static token constructor
		/// </summary>
		/// <param name="tagexpected"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public static Token IMPLICIT(int tagexpected,Token t) {
			return t.@in(tagexpected);
		}
		/// <summary>
		/// static token constructor
		/// </summary>
		/// <param name="tagexpected"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public static Token EXPLICIT(int tagexpected,Token t) {
			return new Explicit(tagexpected,t);
		}

		/// <summary>
		/// sets tag expected, tagfield,tagmask
		/// </summary>
		/// <param name="tagfilter">tag or 2 byte tag filter (tag,mask)</param>
		/// <returns></returns>
		public Token @in(int tagfilter) {
			// The low byte is both the expected tag and the tag written out; the mask is taken
			// from the second byte only when bit 16 is set, otherwise all eight bits must match.
			tag=hastag=(byte)(tagfilter & 0xff);  //default value
			// With 0x11F80 the mask is 0x1F and the tag 0x80, so any tag whose low five bits are
			// zero matches; 0x1DF82 masks with 0xDF and so also accepts 0xA2.
			mask=(byte)(((tagfilter & (1<<16))!=0)? (tagfilter>>8) & 0xff:0xff);
			return this;
		}
		/// <summary>
		/// Name of @in used by the L1/L2 classes
		/// </summary>
		public Token IN(int tagfilter) {
			return @in(tagfilter);
		}
		/// <summary>
		/// Retrives a 2 byte tag filter
		/// </summary>
		/// <returns></returns>
		public int tagfilter() {
			return tag | (mask<<8);
		}
		/// <summary>
		/// Sets optional and skipped flags
		/// </summary>
		/// <returns></returns>
		virtual public Token optional() {
			// Setting the skipped flag together with the optional flag makes a newly optional
			// token absent until updated() or a decode clears it.
			flags|=fOptional|fOptionalSkipped;
			return this;
		}
		/// <summary>
		/// Clears the skipped flag
		/// </summary>
		/// <returns></returns>
		virtual public Token updated() {
			// Only the skipped flag is cleared; the optional flag stays, so the token can still be
			// skipped on a later decode.
			flags&=unchecked((byte)~fOptionalSkipped);
			return this;
		}
		/// <summary>
		/// Is optional
		/// </summary>
		/// <returns></returns>
		virtual public bool isoptional() {
			return (flags&(int)fOptional)!=0;
		}

		/// <summary>
		/// Is not skipped
		/// </summary>
		/// <returns></returns>
		virtual public bool isupdated() {
			return (flags&(int)fOptionalSkipped)==0;
		}
		/// <summary>
		/// Is present
		/// </summary>
		/// <returns></returns>
		public bool present() {
			return isupdated();
		}
	}
#if CSPLIB_DUPLICATE
	/// <summary>
	/// Models the RFC 3161 TSTInfo content
	/// </summary>
	public class TSTInfo : CMSContent {

		public Sequence contentseq=new Sequence();

		public ShortInteger version			= new ShortInteger() ;
		public ObjectIdentifier policy		= new ObjectIdentifier			();
		public MessageImprint message 			= new MessageImprint();
		public UaSerialNumber serialNumber 	= new UaSerialNumber	();
		public Time genTime 				= new Time( true);
		public Sequence	accuracy			= new Sequence();
		public Boolean ordering 			= new Boolean();
		public LongInteger nonce 			= new LongInteger();
		public GeneralNames tsa    			= new GeneralNames();
		public ObjectTokenList extensions 	= new ObjectTokenList();

		internal TSTInfo() {
			oid =getoid();
			content=contentseq;
			contentseq	
				.add(version)
				.add(policy)
				.add(message)
				.add(serialNumber)
				.add(genTime)
				.add(accuracy.of(AnyToken.factory).optional())
				.add(ordering.optional())
				.add(nonce.optional())
				.add(Token.IMPLICIT(0xA0,tsa		.optional()))
				.add(Token.IMPLICIT(0xA1,extensions.of(Certificate.ExtensionToken).@in(0x31).optional()));
			policy.value="1.2.804.2.1.1.1.1.2.3.1";
			version.value=1;
			ordering.value=false;
		}

		override public string getName() {
			return "TSTInfo";
		}

		public static new string getoid() {
			return "1.2.840.113549.1.9.16.1.4";
		}

		override public object Clone() {
			return new TSTInfo();
		}

		public static new TSTInfo factory=new TSTInfo();
}
#endif
	/// <summary>
	/// Some TSAs insert unnecessary leading zero to prevent negative value
	/// </summary>
	public class UaSerialNumber : LongInteger {

		private bytesource cache;
		private byte[] decodedValue;

		internal static byte[] Adjust(byte[] sn) {
			// A 21-byte value, stored least significant byte first, whose top byte is zero has
			// that padding byte dropped to give 20 bytes.
			return (sn.Length==21 && sn[20]==0)?Utils.subarray(sn,0,20):sn;
		}

		public UaSerialNumber() {}


		override public object Clone() {
			return new UaSerialNumber();
		}

		public override void DecodeBody(bytesource src) {
			try {
				// The raw body is kept so an unchanged value re-encodes byte for byte, even if it
				// is not minimal DER.
				cache = src.substr(0, src.length());

				// Ignore the redundant leading zero octet
				if(src.length()>1 && src.at(0)==0 && (src.at(1)&0x80)!=0 )
					src.@get();
				else if (src.length()>0 && (src.at(0)&0x80)!=0)
					pseudoNegative=true;
			}catch(bytesource.ENoData) {}
			// Stored reversed, least significant byte first; decodedValue marks whether the value
			// has since been replaced.
			value=reverse(src.getBytes());
			decodedValue=value;
		}

		public override void EncodeBody(bytesink buf) {
			// Give cache a chance to encode...
			if (cache!=null && value==decodedValue)
					buf.append(cache.getBytes());
			else {
				int blen=value.Length;
				// A zero pad byte is added when the value is empty or its top bit is set, unless
				// the value was decoded as negative or has exactly 20 bytes.
				if( (blen<=0 || (value[blen-1]&0x80)!=0) && !pseudoNegative &&blen!=20 )
					buf.append((byte) 0);
				buf.append(
						reverse(Adjust(value))
					);
			}
			//do not use cache when updated
			cache=null;
		}
}

#if CSPLIB_DUPLICATE
	public class UnknownObject : Codec, Interface.StoreOid {

		internal string oid;

		public byte[] @params;

		public UnknownObject() {}

		public UnknownObject(UnknownObject o) {
			oid=o.oid;
		}

		public void setOID(string _oid) {
			oid=_oid;
		}

		public string getOID() {
			return oid;
		}

		override  public object Clone() {
			return new UnknownObject(this);
		}

		override public bytesource Decode(bytesource src) {
			// Keeps the raw bytes so an unrecognized object encodes back exactly as read.
			@params=src.getBytes();
			return  src;
		}
		override public void Encode(bytesink buf) {
			buf.append(@params);
		}
		override public void Print(  StringBuilder buf,  string indent) {
			buf.Append(" Unknown, params: ");
			buf.Append(toHexString(@params));
		}

		public static UnknownObject factory = new UnknownObject();
}
#endif
}
