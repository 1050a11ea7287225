/*
 * Keeps an object's parameter bytes as an opaque block: Decode stores what the source yields,
 * Encode writes it back as is, and Print shows it in hex.
 */
namespace  CSPLibNET2
{
	using System;
	using System.Text;
	public class UnknownObject : Codec, StoreOid
	{
		
		   private string oid;
		   
		   public  byte[] pars = null;
		
		   public UnknownObject()
		   {
		   }
		   
		   /// <summary>
		   /// The copy takes only the oid, so a Clone starts with pars null until Decode runs.
		   /// </summary>
		   public UnknownObject(UnknownObject o)
		   {
		      oid = o.oid;
		   }
		   
		   public void  setOID(string _oid)
		   {
		      oid = _oid;
		   }
		   
		   public string getOID()
		   {
		      return oid;
		   }
		   
		   public override System.Object Clone()
		   {
		      return new UnknownObject(this);
		   }
		   
		   public override bytesource Decode(bytesource src)
		   {
		      // Whatever getBytes returns becomes pars, with no parsing.
		      pars = src.getBytes();
		      return src;
		   }
		   
		   public override void  Encode(bytesink buf)
		   {
		      buf.append(pars);
		   }
		
		   public override void  Print(StringBuilder buf, string indent)
		   {
		      buf.Append(" Unknown, params: ");
		      buf.Append(Codec.toHexString(pars));
		   }

           /// <summary>
           /// One shared static instance.
           /// </summary>
           public static UnknownObject factory = new UnknownObject();
    }
}
