/*
 * Checks a message path format while the configuration loads by building a sample path with fixed
 * sample values. An exception from MessagePathStructure rejects the format, while a null or empty
 * value is accepted.
 */
using System.Configuration;
using Xtee.Core.Config;

namespace Xtee.Core.Adapter.Service.Config.Validators
{
    public class MessagePathFormatValidator : ConfigurationValidatorBase
    {
        #region Overrides of ConfigurationValidatorBase

        public override void Validate(object value)
        {
            var format = value as string;
            if (!string.IsNullOrEmpty(format))
            {
                var pathStructure = new MessagePathStructure("root", true, null, "12345678912", "validation");
                string path = pathStructure.SetFormat(format).FullPath;
            }
                
        }

        public override bool CanValidate(System.Type type)
        {
            // Compares only the type's short name.
            return type.Name == "String";
        }

        #endregion
    }
}
