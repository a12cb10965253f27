/*
 * Builds a ServiceValidator for the port whose binding name matches the one given at construction.
 * It flattens the service description's bindings into one record per operation binding. It then
 * takes the first record whose binding name equals the stored binding's local name, and passes the
 * whole record list, that record's port type, the description and the locater to the validator. It
 * returns null when nothing matches, which includes a matching binding that has no operations.
 */
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Xml;

namespace Xtee.Core
{
    public class ServicePortInfo
    {
        #region Protected internal Fields

        protected readonly XmlQualifiedName binding;
        protected readonly ServiceDescription _serv;
        protected readonly string producer;

        #endregion

        #region Public Constructors

        public ServicePortInfo(string producer,XmlQualifiedName binding, ServiceDescription serv)
        {
            this.producer = producer;
            this.binding = binding;
            _serv = serv;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Records come out in description order, one per binding and operation pair, so a binding
        /// with two operations gives two records that share its name and port type.
        /// </summary>
        private List<BaseServiceBindingInformation> GetServiceBindingInfo()
        {
        
            List<BaseServiceBindingInformation> bindings = new List<BaseServiceBindingInformation>();
               foreach (Binding bind in this._serv.Bindings)
                {
                    foreach (OperationBinding opBind in bind.Operations)
                    {
                        bindings.Add(new BaseServiceBindingInformation(bind.Name, bind.Type, opBind.Name));
                    }
                }
                return bindings;
        }

        #endregion

        #region Public Methods

        public ServiceValidator GetServiceValidator(ISchemaObjectLocater locater)
        {
            List<BaseServiceBindingInformation> bindings = GetServiceBindingInfo();
            foreach (BaseServiceBindingInformation info in GetServiceBindingInfo()) 
            {
                // Only local names are compared, so the namespace of the stored binding plays no
                // part in the match.
                if (info.BindingName == this.binding.Name)
                    return new ServiceValidator(bindings,info.PortType,_serv,locater);
            }
          
            return null;
        }
        #endregion
    }
}
