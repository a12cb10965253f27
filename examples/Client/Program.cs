/*
 * A command-line client that picks one persons-service or metadata operation from its first
 * argument, calls it through a generated adapter, and prints the result to the console.
 * PersonsClient fixes the service the persons calls go to, while listMethods uses a separately
 * built MetadataAdapter. Main turns the outcome into an exit code: 0 on success, 2 for an unknown
 * operation, and 1 when the call throws CommandExecutionFailedException.
 */
using System;
using System.IO;
using System.Linq;
using Persons.Demo.Xroad.Eu.Producer;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core;
using Xtee.Core.Client;
using Xtee.Core.Exceptions;
using Xtee.XteeClient.Metadata;
using Xtee.XteeClient.Persons;

namespace Xtee.Examples.Client
{
    /// <summary>
    /// The generated client of the persons services, addressed to the example adapter's provider.
    /// </summary>
    public class PersonsClient : PersonsAdapter
    {
        /// <summary>
        /// A new identifier is built on every read, so a caller that changes the returned object
        /// does not change the next call's target.
        /// </summary>
        public override XRoadServiceIdentifierType Service
        {
            get { return new XRoadServiceIdentifierType((XRoadObjectType)"SERVICE", "EE", "GOV", "70000002", "persons", null, null); }
        }
    }

    /// <summary>
    /// Calls the example adapter through the settings of App.config (client.configuration).
    /// Usage: Xtee.Examples.Client.exe [getPerson &lt;code&gt; | findPersons &lt;last name&gt; [max] |
    /// uploadDocument &lt;code&gt; &lt;file&gt; | listMethods]; without arguments: getPerson 48001010001.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments the program runs the default lookup from the usage text. With only
            // one argument, args[1] throws IndexOutOfRangeException, which the catch below does
            // not handle.
            if (args.Length == 0)
                args = new[] { "getPerson", "48001010001" };
            try
            {
                var client = new PersonsClient();
                switch (args[0])
                {
                    case "getPerson":
                        Print(client.GetPerson(args[1]).Person);
                        break;
                    case "findPersons":
                        // The optional third argument is the maximum. int.Parse throws
                        // FormatException on non-numeric text, and the catch below does not handle
                        // that either.
                        var found = client.FindPersons(args[1], args.Length > 2 ? int.Parse(args[2]) : (int?)null).Persons;
                        Console.WriteLine(found.Count + " found");
                        found.ForEach(Print);
                        break;
                    case "uploadDocument":
                        // The file is read here as well so the document the service returns can be
                        // compared byte for byte with what was sent.
                        var sent = File.ReadAllBytes(args[2]);
                        var answer = client.UploadDocument(args[1], MultipartFile.Create(new FileInfo(args[2])));
                        Console.WriteLine("size " + answer.Size + ", sent back intact: " + sent.SequenceEqual(answer.Document.AllBytes()));
                        break;
                    case "listMethods":
                        // The six identifier parts are joined with "/", for example
                        // EE/GOV/70000002/persons/getPerson/v1.
                        foreach (var service in new MetadataAdapter().ListMethods().ListMethodsResponse0)
                            Console.WriteLine(string.Join("/", service.XRoadInstance, service.MemberClass, service.MemberCode,
                                                          service.SubsystemCode, service.ServiceCode, service.ServiceVersion));
                        break;
                    default:
                        Console.Error.WriteLine("Unknown operation " + args[0]);
                        return 2;
                }
                return 0;
            }
            catch (CommandExecutionFailedException e)
            {
                // The SOAP fault sits two exceptions deep. If either level is missing or of
                // another type, fault is null and the whole exception text is printed instead.
                var fault = e.InnerException?.InnerException as XteeSoapTechnicalFault;
                Console.Error.WriteLine(fault != null ? "SOAP fault: " + fault.Fault.Faultstring : e.ToString());
                return 1;
            }
        }

        /// <summary>
        /// The birth date is printed only when present, and the phones only when the list is
        /// non-empty, so a bare person prints just code and names.
        /// </summary>
        private static void Print(Person person)
        {
            Console.WriteLine(person.Code.Value + " " + person.FirstName + " " + person.LastName
                              + (person.BirthDate.HasValue ? " born " + person.BirthDate.Value.ToString("yyyy-MM-dd") : "")
                              + (person.Phones.Count > 0 ? " phones " + string.Join(", ", person.Phones) : ""));
        }
    }
}
