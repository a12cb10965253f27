/*
 * Creates the parent directory of a file when it is missing, so the file can then be created; the
 * file itself is not touched.
 */
using System.IO;

namespace Xtee.CodeDom
{
    public class TargetLocation
    {
        public static void Ensure(FileInfo file)
        {
            string directory = file.Directory.FullName;
            if (!Directory.Exists(directory))
            {                
                Directory.CreateDirectory(directory);              
            }            
        }
    }
}
