/*
 * Holds an extension whose content is a list of OID-keyed entries. Each entry is created from an
 * access-method OID and filled with a location of the given GeneralName type.
 */
namespace CSPLibNET
{
	public class InfoAccessExt : Extension
	{
		public ObjectTokenList par = new ObjectTokenList();

		//------------------------------------------
		public InfoAccessExt()
		{
			content = par;
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new InfoAccessExt();
		}

		//------------------------------------------
		public void put(string _oid, int GeneralNameType, string location)
		{
			ObjectToken gn = new ObjectToken();
			GeneralName g = (GeneralName)gn.CreateObject(_oid);
			// When CreateObject returns null, the OID is rejected with EEncode and nothing is
			// added.
			if (g != null)
			{
				g.setString(GeneralNameType, location);
				par.add(gn);
			}
			else
			{
				throw new EEncode("InfoAccess.put: wrong AccessMethod oid:" + _oid);
			}
		}

		//------------------------------------------
		public GeneralName get(string _oid, int skipcount)
		{
			// skipcount is passed through to par.get unchanged.
			return (GeneralName)par.get(_oid, skipcount);
		}

		public static InfoAccessExt factory = new InfoAccessExt();
	}
}
