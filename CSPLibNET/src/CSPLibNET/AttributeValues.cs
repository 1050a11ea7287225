/*
 * Defines a set of attribute values that share one element pattern. The values print and export as
 * a single string joined by semicolons. New values are added as printable strings.
 */
using System.Text;

namespace CSPLibNET
{
    public class AttributeValues : Set
    {
        public AttributeValues(
          Token valuePattern
        )
        {
            this.of(valuePattern);
        }
        /// <summary>
        /// Leaves the pattern unset.
        /// </summary>
        protected internal AttributeValues()
        {
        }
        public override object Clone()
        {
            // The copy keeps the pattern but none of the elements.
            return new AttributeValues(pattern);
        }
        /// <summary>
        /// Separators go only between items: each item except the last is followed by ";".
        /// </summary>
        public override void Print(
          StringBuilder buf,
          string indent
        )
        {
            for (int i = 0; i < this.count() - 1; i++)
            {
                this.at(i).Print(buf, indent);
                buf.Append(";");
            }
            this.at(this.count() - 1).Print(buf, indent);
        }
        /// <summary>
        /// Every element must be an AnyString, or the cast throws. Example: values "A" and "B" give
        /// "A;B".
        /// </summary>
        public string getvalues()
        {
            StringBuilder tmp = new StringBuilder();
            for (int i = 0; i < this.count() - 1; i++)
            {
                tmp.Append(((AnyString)(object)at(i)).value);
                tmp.Append(";");
            }
            tmp.Append(((AnyString)(object)this.at(this.count() - 1)).value);
            return tmp.ToString();
        }
        public void putvalue(string v)
        {
            // Each new value is stored as a printable string, whatever the pattern is.
            AnyString e = AnyString.newPrintableString();
            e.value = v;
            this.add(e);
        }
        public static AnyString defaultAttributePattern = new AnyString();
        public static AttributeValues factory = 
            new AttributeValues(defaultAttributePattern);
    }
}
