/*
 * Rejects a servicehandler setting whose type cannot be resolved or does not implement a
 * three-argument IXteeServiceHandler interface. A null or empty value passes.
 */
using System;
using System.Configuration;
using System.Linq;

namespace Xtee.Core.Adapter.Service.Config.Validators
{
    public class XteeServiceTypeValidator : ConfigurationValidatorBase
    {
        #region Overrides of ConfigurationValidatorBase

        public override void Validate(object value)
        {
            var val = value as string;
            if (!string.IsNullOrEmpty(val))
            {
                Type serviceType = Type.GetType(val);
                if (serviceType == null)
                    throw new ConfigurationErrorsException("Unable to find type : " + (string)value);
                // Matched by the generic interface's name alone, IXteeServiceHandler`3, so its
                // namespace is not checked. ListMethodsService qualifies through
                // IXteeServiceHandler<ListMethods, ListMethodsInputHeader, ListMethodsResponse>.
                if (serviceType.GetInterfaces().All(x => x.Name != "IXteeServiceHandler`3"))
                    throw new ConfigurationErrorsException("Service (" + Type.GetType((string)value).FullName + ") does not implement correct xtee service handler, look into *XteeService.cs.  ");
            }
        }

        public override bool CanValidate(Type type)
        {
            return type.Name == "String";
        }

        #endregion
    }
}
