/*
 * Holds the parts of an X-Road service identifier. The full constructor turns empty strings into
 * null and leaves ObjectType null when no object type text is given. The parameterless constructor
 * leaves every part null.
 */
using Xroad.Eu.Xsd.Identifiers;

namespace Xtee.CodeDom
{
    public class ServiceInfo
    {
        public ServiceInfo()
        {
        }

        public ServiceInfo(string xRoadObjectType, string xroadInstance, string memberClass, string memberCode,
            string subsystemCode)
        {
            if (!string.IsNullOrEmpty(xRoadObjectType))
                ObjectType = new XRoadObjectType(xRoadObjectType);
            // Only exactly empty strings become null; whitespace-only values are kept as given.
            XroadInstance = xroadInstance == "" ? null : xroadInstance;
            MemberClass = memberClass == "" ? null : memberClass;
            MemberCode = memberCode == "" ? null : memberCode;
            SubsystemCode = subsystemCode == "" ? null : subsystemCode;
        }

        public XRoadObjectType ObjectType { get;  }
        public string XroadInstance { get; }
        public string MemberClass { get; }
        public string MemberCode { get; }
        public string SubsystemCode { get; }
    }
}
