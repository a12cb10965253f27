namespace Xtee.Core.Adapter.Service.Config
{
    /// <summary>
    /// Identifies a served operation by instance, member class, member code, subsystem, service
    /// code and version.
    /// </summary>
    public interface IXteeOperationInfo
    {
        string XRoadInstance { get; set; }
        string MemberClass { get; set; }
        string MemberCode { get; set; }
        string SubSystemCode { get; set; }
        string ServiceCode { get; set; }
        string Version { get; set; }
        string Service { get; set; }
        /// <summary>
        /// The gateway names a service producer.name.version: for X-Road 4.0 identifiers the
        /// producer is the subsystem code and the name the service code.
        /// </summary>
        string Producer { get; }
        string Name { get; }
    }
}
