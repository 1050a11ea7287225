/*
 * Pairs an originator and a recipient certificate reference. printJson writes both by name
 * straight into the printer it is given, without opening or closing an object of its own, unlike
 * the other printable classes here.
 */
#pragma warning disable 1591

using CSPLibNET;

namespace CSPLibNET
{
    public class UAExchangeInfo : JsonPrinter.Printable
    {
        public UACertReference originator;
        public UACertReference recipient;

        /// <summary>
        /// Both references stay null until they are set.
        /// </summary>
        public UAExchangeInfo()
        { }

        public void printJson(JsonPrinter printer)
        {
            printer.printField("originator", this.originator);
            printer.printField("recipient", this.recipient);
        }

        public UACertReference getOriginator()
        {
            return originator;

        }

        public void setOriginator(UACertReference originator)
        {
            this.originator = originator;
        }

        public UACertReference getRecipient()
        {
            return recipient;
        }

        public void setRecipient(UACertReference recipient)
        {
            this.recipient = recipient;
        }
    }
}
#pragma warning restore
