/*
 * Holds an ordered list of child tokens and encodes, decodes and prints them in list order. It
 * works in two ways. When a pattern is set through of, decoding clears the list and fills it with
 * clones of the pattern until the source runs out. When no pattern is set, the children added
 * beforehand form a fixed layout that is decoded in place. add and moveto call updated() on the
 * token whose list grows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace CSPLibNET2
{
    public class Constructed: Token
    {
        protected internal Token pattern;
        public List<Token> children = new List<Token>();

        public Constructed() { }
        /// <summary>
        /// Children are cloned only when there is no pattern; a pattern-based copy starts with an
        /// empty list and reuses the same pattern token.
        /// </summary>
        protected internal Constructed(Constructed a) : base(a)
        {
            pattern = a.pattern;
            if (pattern == null) {
                IEnumerator<Token> it = a.children.GetEnumerator();
                while (it.MoveNext()) {
                    children.Add((Token)it.Current.Clone());
                }
            }
        }
        public override object Clone()
        {
            return new Constructed(this);
        }
        public object newItem()
        {
            if (pattern != null) {
                return pattern.Clone();
            }
            return null;
        }
        internal void clear()
        {
            children.Clear();
        }
        internal Constructed of(Token t)
        {
            pattern = t;
            return this;
        }
        public Constructed add(Token t)
        {
            if (t != null) {
                children.Add(t);
                updated();
            }

            return this;
        }
        public int count()
        {
            return children.Count;
        }
        public Token at(int i)
        {
            return children[i];
        }
        public void del(int i)
        {
            children.RemoveAt(i);
        }
        public bool del(Token t)
        {
            return children.Remove(t);
        }
        /// <summary>
        /// tagfilter is loaded into a scratch token, and its tagExpected test selects the matching
        /// children. skipcount is zero-based among the matches, so 1 returns the second match. Null
        /// comes back when too few children match.
        /// </summary>
        protected internal Token get(int tagfilter, int skipcount)
        {
            Token t = new Token();
            t.@in(tagfilter);

            IEnumerator<Token> it = children.GetEnumerator();
            while (it.MoveNext()) {
                Token a = it.Current;
                if (!t.tagExpected(a.hastag)) continue;
                if (skipcount == 0) return a;
                skipcount--;
            }
            return null;
        }
        public override void DecodeBody(bytesource src)
        {
            Token child;
            if (pattern != null) {
                children.Clear();
                // Each element is decoded into a fresh clone of pattern, and reading stops only at
                // the end of the source.
                while (!src.eof()) {
                    child = (Token)pattern.Clone();
                    child.Decode(src);
                    add(child);
                }
            } else {
                IEnumerator<Token> it = children.GetEnumerator();
                while (it.MoveNext()) {
                    it.Current.Decode(src);
                }
                // In the fixed layout the listed children must consume every byte; any bytes left
                // over cause EDecode to be thrown.
                if (!src.eof())
                    throw new EDecode(src, "more data left in constructed token");
            }
            return;
        }

        public override void EncodeBody(bytesink buf)
        {
            IEnumerator<Token> it = children.GetEnumerator();
            while (it.MoveNext()) {
                it.Current.Encode(buf);
            }
        }
        public override void PrintBody(StringBuilder buf, string indent)
        {
            buf.Append('{');
            string i2 = indent + TAB;
            IEnumerator<Token> it = children.GetEnumerator();
            while (it.MoveNext()) {
                buf.Append('\n');
                buf.Append(i2);
                Token t = it.Current;
                t.Print(buf, i2);
            }
            buf.Append('\n');
            buf.Append(indent);
            buf.Append('}');
        }
        public bool containsSame(Token item)
        {
            return children.Any(x=>x.EqualsTo(item));
        }
        public void mergeto(Constructed other)
        {
            // Drops from this list every child that already has an EqualsTo twin in other, then
            // moves the rest over.
            children.RemoveAll(x=>other.containsSame(x));
            moveto(other);
        }
        public void moveto(Constructed dest)
        {
            // An empty destination takes this list object itself rather than a copy. In both cases
            // this token then gets a new empty list, so the moved tokens belong to dest alone.
            if (dest.children == null || dest.children.Count == 0) {
                dest.children = this.children;
            } else if (children != null) {
                dest.children.AddRange(this.children);
            }
            this.children = new List<Token>();
            dest.updated();
        }
    }
}
