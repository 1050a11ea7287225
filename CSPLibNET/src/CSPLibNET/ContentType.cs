/*
 * An attribute value holding a single object identifier; the string constructor sets it, while
 * Clone returns a new instance with type unset.
 */
namespace CSPLibNET
{
    public class ContentType: AttributeValues
    {
        public ObjectIdentifier type = new ObjectIdentifier();
        public ContentType()
        {
            add(type);
        }
        public ContentType(string v)
        {
            add(type);
            type.value = v;
        }
        public static string getoid()
        {
            return "1.2.840.113549.1.9.3";
        }
        public override object Clone()
        {
            return new ContentType();
        }
    }
}
