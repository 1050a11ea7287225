using System;

namespace CSPLibNET
{

    /*	QCStatements ::= SEQUENCE OF {
         (SIZE (1..MAX)) 
         content QCStatement} 

        QCStatement ::= Object Identifiers
    */

    /// <summary>
    /// https://datatracker.ietf.org/doc/html/rfc3739
    /// </summary>
    public class QCStatementsExt : Extension
    {
        /** qcStatements list */
        public ObjectTokenList par = new ObjectTokenList();



        /// <summary>
        /// The extension is always created as critical. updated() follows the value change so that
        /// it is reflected when the extension is encoded.
        /// </summary>
        public QCStatementsExt()
        {
            // The extension content is the list of QC statements.
            this.content = par;
            this.critical.value = true;
            this.critical.updated();
        }

        public static string getoid()
        {
            return "1.3.6.1.5.5.7.1.3";
        }

        public override Object Clone()
        {
            return new QCStatementsExt();
        }


    }//QCStatementsExt
}
