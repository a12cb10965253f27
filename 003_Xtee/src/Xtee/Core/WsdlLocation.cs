/*
 * Turns a WSDL location string into a usable path. A well-formed absolute URI is kept as given.
 * Otherwise the string is tried as a file path relative to the current directory, then relative to
 * the application's base directory. If none of these resolve, it throws. For example,
 * "service.wsdl" that is missing from the current directory but present in base directory
 * "C:\app\" becomes "C:\app\service.wsdl".
 */
using System;
using System.IO;

namespace Xtee.Core
{
    public class WsdlLocation
    {
        public string FullPath { get; private set; }

        public WsdlLocation(string wsdlLocation)
        {
            if (wsdlLocation == null)
            {
                throw new ArgumentNullException("wsdlLocation");
            }
            if (Uri.IsWellFormedUriString(wsdlLocation, UriKind.Absolute))
            {
                FullPath = wsdlLocation;
            }
            else 
            {
                // FileInfo resolves a relative path against the process's current working
                // directory, not against the application folder.
                if (File.Exists(new FileInfo(wsdlLocation).FullName))
                {
                    FullPath = new FileInfo(wsdlLocation).FullName;
                }
                //fileinfo previous check should delete the situation like this one
                //parent-dir/../../otherparentdir 
                else
                {
                    // If wsdlLocation is already rooted, Path.Combine returns it unchanged, so
                    // this retry only matters for relative paths.
                    string combined = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, wsdlLocation);
                    if (File.Exists(combined))
                    {
                        FullPath = combined; 
                    }
                }
            }
            // FullPath is still null here when every candidate failed.
            if (string.IsNullOrEmpty(FullPath))
            {
                throw new FileNotFoundException("Unable to resolve wsdl location.", wsdlLocation);
            }
        }
    }
}
