using Interface;

namespace CSPLibNET
{
    /// <summary>
    /// Представляет класс отображет структуру расширения политик сертификата
    /// </summary>
    public class PolicyInformation : Sequence
    {
        /// <summary>
        /// Policy identifier, followed by an optional qualifier of any type.
        /// </summary>
        public ObjectIdentifier oid = new ObjectIdentifier();
        public AnyToken qualifier = new AnyToken();

        public PolicyInformation()
        {
            add(oid).add(qualifier.optional());
        }
        public PolicyInformation(string _oid):this()
        {
            oid.value = _oid;
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <returns>new object</returns>
        public override object Clone()
        {
            // Returns an empty policy without the OID of this instance.
            return new PolicyInformation();
        }

        /// <summary>
        /// Фабрики для сертификата
        /// </summary>
        public static PolicyInformation factory = new PolicyInformation();
    }
}
