/*
 * Holds two byte arrays, a set of parameters and a key, used as encryption settings, and renders
 * them as a JSON object through JsonPrinter.
 */
namespace CSPLibNET2
{
    using System;

    using CSPLibNET2;
	
    /// <summary>Контейнер для передачи информации используемой при шифрации</summary>
    public class EncryptionInfo : JsonPrinter.Printable
    {
        public byte[] @params;
        public byte[] key;

        /// <summary>
        /// Stores both arrays by reference without copying them. Later changes to the caller's
        /// arrays therefore show up in getParams, getKey and the JSON output.
        /// </summary>
        public EncryptionInfo(byte[] @params, byte[] key)
        {
            this.@params = @params;
            this.key = key;
        }

        public byte[] getParams()
        {
            return @params;
        }

        public byte[] getKey()
        {
            return key;
        }

        public void setParams(byte[] @params)
        {
            this.@params = @params;
        }

        public void setKey(byte[] key)
        {
            this.key = key;
        }

        public override String ToString()
        {
            return JsonPrinter.Print(this);
        }
    
        #region Json
        public void printJson(JsonPrinter printer)
        {
            JsonPrinter obj = printer.openObjectPrinter();
            obj.printField("params", @params);
            obj.printField("key", key);
            obj.closePrinter();
        }
        #endregion
    }
}
