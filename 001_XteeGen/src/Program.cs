/*
 * Reads a Configurations document from the file named by the single argument with XteeSerializer,
 * then runs one WsdlGen per configured item, in order, printing a progress line for each. A wrong
 * argument count prints the usage line and returns 1; otherwise it returns 0, and a missing file
 * or a failing generation ends the run with an exception, since nothing here catches it.
 */
using System;
using System.IO;
using Xtee.CodeDom;
using Xtee.Core;
using Xtee.Gen.XteeGen.XteeGenConfiguraton.Entities;

namespace Xtee.Gen
{
    /// <summary>
    /// XteeGen: generates the code of each WSDL named in the configuration file given as the only
    /// argument.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: XteeGen.exe <configuration.xml>");
                return 1;
            }
            Configurations configurations;
            using (var stream = File.OpenRead(args[0]))
            {
                configurations = new XteeSerializer().Deserialize<Configurations>(stream);
            }
            foreach (var item in configurations.Item)
            {
                Console.WriteLine("Generating " + item.Name + " from " + item.WsdlPath);
                // The first callback prints the class estimate once, and the second prints one dot
                // on each call, so a line reads like "about 40 classes: ....".
                new WsdlGen(item.ImplOutputFolder, item.ModelOutputFolder, item.WsdlPath, item.Name, new ServiceInfo()) { GenerateClientMethodsNamely = item.GenerateOperationsNamely }
                    .Generate(total => Console.Write("about " + total + " classes: "), () => Console.Write("."));
                Console.WriteLine(" done");
            }
            return 0;
        }
    }
}
