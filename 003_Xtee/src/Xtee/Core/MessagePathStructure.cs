/*
 * Builds a file path for a request or response message from a root folder, service, personal code,
 * client address and a timestamp taken once at construction. The constructor normalizes the client
 * and personal code. FullPath computes the path lazily and caches it until SetFormat clears it,
 * and EnsureFolder creates the directory for that path. The public properties expose each part,
 * with the time split into date numbers, an "HH-mm-ss" string and microseconds.
 */
#region
using System;
using System.Collections.Generic;
using System.IO;
using Xtee.Core.Strings;
#endregion

namespace Xtee.Core {
    public partial class MessagePathStructure {
        private static readonly PreciseTimeOfDay PreciseTimeOfDay = new PreciseTimeOfDay();
        /// <summary>
        /// Bracketed tokens name the parts and backslashes separate folders, so files nest by
        /// service, date and personal code; the server form also adds the client after "@".
        /// </summary>
        public const string DefaultFormatForServer = @"[service]\[year]\[month]\[day]\[personalcode]\[year]-[month]-[day]__[timeofday]__[ms]@[client].[type].txt";
        public const string DefaultFormatForClient = @"[service]\[year]\[month]\[day]\[personalcode]\[year]-[month]-[day]__[timeofday]__[ms].[type].txt";
        private readonly IList<string> _requiredKeyWords = new List<string> {
            "year",
            "month",
            "day",
            "timeofday",
            "ms",
            "type"
        };
        private readonly string _root;
        private readonly string _type;
        private string _client;
        private readonly string _personalCode;
        private readonly string _service;
        /// <summary>
        /// Read once in the constructor, so every token of one path refers to the same instant,
        /// even when FullPath is rebuilt after SetFormat.
        /// </summary>
        private readonly DateTime _timeOfDay;
        private string _currentFormat;
        private string _fullPath;

        /// <summary>
        /// Uses the shared static clock when no time source is given; the other overload lets a
        /// caller supply its own.
        /// </summary>
        public MessagePathStructure(string root, bool isForRequest, string client, string personalCode, string service) : this(root, isForRequest, client, personalCode, service, PreciseTimeOfDay) { }

        public MessagePathStructure(string root, bool isForRequest, string client, string personalCode, string service, IPreciceTimeOfDay timeOfDay) {
            _root = root;
            _type = isForRequest ? "request" : "response";
            _client = client;
            MakeClientFileNameFriendly();
            _personalCode = personalCode;
            // Only a leading "EE" is removed, so "EE123" becomes "123"; null or empty codes are
            // kept unchanged.
            if(!string.IsNullOrEmpty(_personalCode))
                if(_personalCode.StartsWith("EE"))
                    _personalCode = _personalCode.Substring(2);
            _service = service;
            _timeOfDay = timeOfDay.Resolve();
        }

        private void MakeClientFileNameFriendly() {
            if(string.IsNullOrEmpty(_client))
                return;
            // The IPv6 loopback becomes "localhost". Other IPv6 addresses get underscores for
            // colons, since colons are not allowed in Windows file names, so "fe80::1" becomes
            // "fe80__1". IPv4 addresses stay as they are.
            _client = (_client == "::1") ? "localhost" : _client;
            System.Net.IPAddress ip;
            if(System.Net.IPAddress.TryParse(_client, out ip))
                if(ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    _client = _client.Replace(":", "_");
        }

        public MessagePathStructure EnsureFolder() {
            // FileInfo only splits off the directory part of the path; CreateDirectory also
            // creates any missing parent folders.
            var fileInfo = new FileInfo(FullPath);
            if(!Directory.Exists(fileInfo.DirectoryName))
                Directory.CreateDirectory(fileInfo.DirectoryName);
            return this;
        }

        public string FullPath {
            get {
                // An empty result counts as not yet computed, so it is rebuilt on every access.
                if(string.IsNullOrEmpty(_fullPath))
                    _fullPath = ApplyFormat();
                return _fullPath;
            }
        }

        public string PersonalCode => _personalCode;
        public int Year => _timeOfDay.Year;
        public int Month => _timeOfDay.Month;
        public int Day => _timeOfDay.Day;
        public string Service => _service;
        public string TimeOfDay => _timeOfDay.ToString("HH-mm-ss");
        /// <summary>
        /// Gives six fractional-second digits, truncated, so a time of 12:05:09.1234567 gives
        /// "123456".
        /// </summary>
        public string Ms => _timeOfDay.ToString("ffffff");
        public string Client => _client;
        public string Type => _type;

        public MessagePathStructure SetFormat(string format) {
            _currentFormat = format;
            // Clearing the cache makes the next FullPath read rebuild the path with the new
            // format.
            _fullPath = null;
            return this;
        }

        private string Inject(TokenFormatter formatter) {
            return formatter.Inject(this);
        }
    }
}
