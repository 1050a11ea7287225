/*
 * Implements a selection among alternative tokens, with index naming the selected one. Decode
 * peeks the next tag and picks the first alternative whose tagExpected accepts it, so the order of
 * choices decides ties. Encode and Print use the selected alternative or, for an optional
 * unselected choice, the first alternative marked updated.
 */
using System;
using System.Text;
using System.Collections.Generic;
using CSPLibNET2;

namespace CSPLibNET2
{
    public class Choice : Token
    {
	    public List<Token> choices = new List<Token>();
	    public int index = -1; // not selected yet 

        public Choice() : base()
	    {}
  
        /// <summary>
        /// Copy constructor: clones each alternative so the copy shares no tokens, and resets the
        /// selection.
        /// </summary>
        protected internal Choice(Choice c)	: base(c)
        {
	        IEnumerator<Token> it = c.choices.GetEnumerator();
	        while (it.MoveNext())
            {
		        choices.Add((Token)it.Current.Clone());
	        }
	        index = -1; // not selected yet 
	    }
    
	    public void select(int _index)
	    {
		    index = _index;
	    }  
  
	    internal Choice add(Token t)
	    {
            choices.Add(t);
            return this;
        }

        public override Object Clone() 
        {
            return new Choice(this);
        }

        /// <summary>
        /// Accepts a tag if any alternative accepts it, letting a choice nest inside another
        /// container or choice.
        /// </summary>
        public override bool tagExpected(byte trytag)
        {
	        IEnumerator<Token> it = choices.GetEnumerator();
	        while (it.MoveNext())
            {
    	        if (it.Current.tagExpected(trytag))
		        return true;
	        }
	        return false;
	    }
      
	    public override bytesource Decode(bytesource src)
        {
            try
            {
                // An optional choice at end of input counts as absent.
                bool optionalItem = isoptional() && src.eof();
                // This local shadows the index field, which select(index) below sets.
                int index = 0;

                if (!optionalItem)
                {
                    byte tag = src.peek();
                    Token choice = null;
                    IEnumerator<Token>  fch = choices.GetEnumerator();
                    while (fch.MoveNext())
                    {
                        choice = fch.Current;
                        if (choice.tagExpected(tag))
                        {
                            break;
                        }
                        choice = null;
                        index++;
                    }
                    if (choice == null)
                    {
                        // If no alternative matches, an optional choice is treated as absent;
                        // otherwise ENoToken is thrown, and the catch below rewraps it as EDecode.
                        if (isoptional())
                        {
                            optionalItem = true;
                        }
                        else
                        {
                            throw new ENoToken(src, tag, (byte)31);
                        }
                    }
                }
                if (optionalItem)
                {
                    // Absent: the selection is cleared and an empty source is returned without
                    // consuming input.
                    select(-1); // default
                    optional();
                    return new bytesource();
                }
                select(index);
                updated();
                return choices[index].Decode(src);
            }
            catch (Exception exc)
            {
                throw new EDecode(src, "Choice: " + exc.ToString());
            }
	    }
        
	    public override void Encode(bytesink buf)
        {
	        if (choices.Count == 0)
		        throw new EEncode("Choice has no choices. Can't Encode!");
	        // With no selection, an optional choice encodes the first updated alternative and
	        // records its index; if none is updated, nothing is written.
	        if (index < 0)
            {
		        if (isoptional())
                {
				    int index = 0;
				    IEnumerator<Token> it = choices.GetEnumerator();
				    while (it.MoveNext())
                    {
				        Token choice = it.Current;
				        if ( choice.isupdated()){
					       this.index = index;
					       choice.Encode(buf);
					       return;
				        }
				        index++;
		                }
			        }
			    else
			            throw new EEncode("Choice item not selected. Can't Encode!");
               }
            else
               choices[index].Encode(buf);
	    }
        
	    public override void Print(StringBuilder buf, String indent) 
        {
	        // Mirrors Encode's fallback to the first updated alternative but leaves index
	        // unchanged.
	        if (index < 0)
            {
		        if (isoptional())
                {
				    int index = 0;
				    IEnumerator<Token> it = choices.GetEnumerator();
				    while (it.MoveNext())
                    {
				        Token choice = it.Current;
				        if ( choice.isupdated()){
					       choice.Print(buf,indent);
					       return;
				        }
				        index++;
                    }
			        }
			        else
			            buf.Append("Choice item not selected. Can't Print!");
		        
                }
            else
                choices[index].Print(buf,indent);
	    }
  
	    /// <summary>
	    /// Matches by reference, not equality, and returns false, leaving the selection unchanged,
	    /// if t is not one of the choices.
	    /// </summary>
	    public bool select(Token t)
	    {
            int index = 0;
            IEnumerator<Token> it = choices.GetEnumerator();
            while (it.MoveNext())
            {
		        if( it.Current==t ){
			        select(index);
			        return true;
		        }
		        index++;
	        }
	        return false;
	    }
  
	    public bool isSelected(Token t)
	    {
	        return (index >=0 && index < (int)choices.Count && choices[index]==t);
	    }
    }
}
