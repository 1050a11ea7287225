/*
 * Decodes a CHOICE by trial: each alternative whose expected tag matches the next byte is decoded
 * in turn, and the first that finishes without EDecode is selected. A failed attempt rewinds the
 * source, so the next candidate starts from the same position.
 */
using System;

namespace CSPLibNET2
{
    public class HeuristicChoice : Choice
    {
        public HeuristicChoice() { }
        protected internal HeuristicChoice(HeuristicChoice a)
          : base(a)
        { }

        public override bytesource Decode(bytesource src)
        {
            try
            {
                // An optional choice at end of input is treated as absent without peeking.
                bool isoptionalandeof = isoptional() && src.eof();
                int sno = 0;
                bytesource s = null;
                if (!isoptionalandeof)
                {
                    byte tag1 = src.peek();
                    Token t = null;
                    foreach (Token t1 in choices)
                    {
                        if (t1.tagExpected(tag1))
                        {
                            // Saves the position; assign restores it after a failed decode.
                            bytesource src1 = new bytesource(src);
                            try
                            {
                                s = t1.Decode(src);
                                t = t1;
                                break;
                            }
                            catch (EDecode)
                            {
                                src.assign(src1);
                                t = null;
                            }
                        }
                        else
                        {
                            t = null;
                        }
                        // The chosen alternative breaks out before this increment, so sno ends as
                        // its index.
                        sno++;
                    }
                    if (t == null)
                    {
                        // When no alternative decoded, an optional choice becomes absent;
                        // otherwise ENoToken is raised.
                        if (isoptional())
                        {
                            isoptionalandeof = true;
                        }
                        else
                        {
                            throw new ENoToken(src, tag1, 0x1F);
                        }
                    }
                }
                if (isoptionalandeof)
                {
                    // -1 means no alternative is selected, and the returned source is empty.
                    select(-1);
                    this.optional();
                    return new bytesource();
                }
                else
                {
                    select(sno);
                    updated();
                    return s;
                }
            }
            catch (System.Exception e)
            {
                // Every failure, ENoToken included, reaches the caller as EDecode with the
                // original message appended.
                throw new EDecode(src, "HeuristicChoice: " + e.ToString());
            }
        }
    }
}
