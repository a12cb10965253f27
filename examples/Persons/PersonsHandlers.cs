using System;
using System.Collections.Generic;
using System.Linq;
using Persons.Demo.Xroad.Eu.Producer;
using Persons.Demo.Xroad.Eu.Producer.Headers;
using Persons.Demo.Xroad.Eu.Producer.Messages;
using Xtee.XteeAdapter.Persons;

namespace Xtee.Examples.Persons
{
    /// <summary>
    /// The example's register of persons, held in memory.
    /// </summary>
    public static class Register
    {
        public static readonly List<Person> Persons = new List<Person>
        {
            new Person("48001010001", "Mari", "Tamm", new DateTime(1980, 1, 1), new List<string> { "+372 5550 0001" }),
            new Person("38505050002", "Jaan", "Tamm", new DateTime(1985, 5, 5), new List<string> { "+372 5550 0002", "+372 6000 0002" }),
            new Person("36003030003", "Peeter", "Kask", new List<string>()),
        };
    }

    /// <summary>
    /// getPerson: the person with the code; an unknown code is rejected.
    /// </summary>
    public class GetPersonHandler : getPersonServiceHandler
    {
        public GetPersonResponse ProcessRequest(GetPerson input, GetPersonInputHeader header)
        {
            var person = Register.Persons.FirstOrDefault(p => p.Code.Value == input.Code.Value);
            if (person == null)
                throw new ArgumentException("No person with code " + input.Code.Value);
            return new GetPersonResponse(person);
        }
    }

    /// <summary>
    /// findPersons: the persons with the last name (any case), at most maxResults of them.
    /// </summary>
    public class FindPersonsHandler : findPersonsServiceHandler
    {
        public FindPersonsResponse ProcessRequest(FindPersons input, FindPersonsInputHeader header)
        {
            var found = Register.Persons.Where(p => string.Equals(p.LastName, input.LastName, StringComparison.OrdinalIgnoreCase));
            if (input.MaxResults.HasValue)
                found = found.Take(input.MaxResults.Value);
            return new FindPersonsResponse(found.ToList());
        }
    }

    /// <summary>
    /// uploadDocument: answers the document's size and sends the document back.
    /// </summary>
    public class UploadDocumentHandler : uploadDocumentServiceHandler
    {
        public UploadDocumentResponse ProcessRequest(UploadDocument input, UploadDocumentInputHeader header)
        {
            return new UploadDocumentResponse(input.Document.Length, input.Document);
        }
    }
}
