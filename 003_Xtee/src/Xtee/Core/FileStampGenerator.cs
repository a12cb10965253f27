/*
 * Builds unique paths for request and response text files under storagePath\year\month\day, with
 * an optional isikukood subfolder. Each name combines a microsecond timestamp, an optional "@host"
 * part and a ".request.txt" or ".response.txt" suffix. The two public methods differ only in the
 * flag they pass to GenerateFileStamp. That method puts together the folder and the name, and
 * retries with a fresh timestamp while a file of that name exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Xtee.Core
{
    public class FileStampGenerator
    {
        private static readonly Stopwatch stopwatch;
        /// <summary>
        /// Captured once in the static constructor; adding the stopwatch's elapsed time to it gives
        /// a fine-grained clock that does not follow later changes to the system clock.
        /// </summary>
        private static readonly DateTime startTime;

        static FileStampGenerator()
        {
            stopwatch = Stopwatch.StartNew();
            startTime = DateTime.Now;
            stopwatch.Start();
        }

        private static bool IsIpV6(string ipAddress)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ipAddress, out address))
            {
                return false;
            }
            return address.AddressFamily == AddressFamily.InterNetworkV6;
        }

        private static string GetHostAsAllowedFileName(string host)
        {
            // The IPv6 loopback becomes "localhost". Other IPv6 addresses have their colons
            // swapped for underscores, which Windows file names require, so "fe80::1" becomes
            // "fe80__1". IPv4 addresses and host names pass unchanged.
            host = host == "::1" ? "localhost" : host;
            if(IsIpV6(host))
                host = host.Replace(":", "_");
            return host;
        }

        private static string GetTimeStamp()
        {
            return (startTime + stopwatch.Elapsed).ToString("yyyy-MM-dd__HH-mm-ss__ffffff");
        }

        private static string GetDayPreciseFolder(string rootPath, bool createOne, string isikukood = null)
        {
            // The parts are not zero-padded, so March 7 yields year\3\7.
            string dayPreciseFolder = string.Format(@"{0}\{1}\{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            if (!string.IsNullOrEmpty(isikukood))
            {
                if(isikukood.StartsWith("EE"))
                    isikukood = isikukood.Substring(2);
               dayPreciseFolder = Path.Combine(dayPreciseFolder, isikukood);
            }
            // When createOne is false, the path is returned whether or not it exists.
            if (createOne && !Directory.Exists(Path.Combine(rootPath, dayPreciseFolder)))
                Directory.CreateDirectory(Path.Combine(rootPath, dayPreciseFolder));
            return Path.Combine(rootPath, dayPreciseFolder);
        }

        public static string GenerateRequestFileStamp(string storagePath, bool createFolderIfNotExists, string userHostAddress = null, string isikukood = null)
        {
            return GenerateFileStamp(storagePath, createFolderIfNotExists, true, userHostAddress, isikukood);
        }

        public static string GenerateResponseFileStamp(string storagePath, bool createFolderIfNotExists, string userHostAddress = null, string isikukood = null)
        {
            return GenerateFileStamp(storagePath, createFolderIfNotExists, false, userHostAddress, isikukood);
        }

        private static string GenerateFileStamp(string storagePath, bool createFolderIfNotExists, bool forRequest, string userHostAddress = null, string isikukood = null)
        {
            // A null address leaves out the "@host" part.
            string hostSeparator = userHostAddress == null ? string.Empty : "@" + GetHostAsAllowedFileName(userHostAddress);
            string folder = GetDayPreciseFolder(storagePath, createFolderIfNotExists, isikukood);
            string requestOrResponseExtension = forRequest ? ".request.txt" : ".response.txt";

            string fileNameToGenerate = Path.Combine(folder, GetTimeStamp() + hostSeparator + requestOrResponseExtension);

            while (File.Exists(fileNameToGenerate))
            {
                // Each retry sleeps 2 ms, so the rebuilt name carries a later timestamp.
                Thread.Sleep(2);
                fileNameToGenerate = Path.Combine(folder, GetTimeStamp() + hostSeparator + requestOrResponseExtension);
            }
            return fileNameToGenerate;
        }
    }
}
