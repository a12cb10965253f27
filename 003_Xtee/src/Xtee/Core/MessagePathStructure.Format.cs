using System;
using System.IO;
using System.Linq;
using Xtee.Core.Strings;

namespace Xtee.Core {
    public partial class MessagePathStructure {
        /// <summary>
        /// Without a format, a structure with a client (the adapter's) takes DefaultFormatForServer
        /// and one without takes DefaultFormatForClient. The formats separate folders with '\',
        /// which becomes the platform's separator before the tokens are filled in.
        /// </summary>
        private string ApplyFormat() {
            var format = string.IsNullOrEmpty(_currentFormat)
                ? (_client == null ? DefaultFormatForClient : DefaultFormatForServer)
                : _currentFormat;
            var formatter = new TokenFormatter(format.Replace('\\', Path.DirectorySeparatorChar));
            foreach (var keyWord in _requiredKeyWords)
                if (!formatter.Tokens.Contains(keyWord, StringComparer.OrdinalIgnoreCase))
                    throw new MessagePathStructureInvalid("Message path format [" + format + "] lacks the required keyword [" + keyWord + "]");
            return Path.Combine(_root, Inject(formatter));
        }
    }
}
