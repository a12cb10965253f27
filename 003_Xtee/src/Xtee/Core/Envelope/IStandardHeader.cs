/*
 * Extends the base header with settable fields; every field is a string except an optional
 * timestamp.
 */
using System;

namespace Xtee.Core.Envelope
{
    public interface IStandardHeader : IHeader
    {

        string Asutus { get; set; }


        string Andmekogu { get; set; }


        string Isikukood { get; set; }


        /// <summary>
        /// Redeclares Id with a setter, hiding the read-only IHeader.Id; one implementing property
        /// serves both unless they are implemented explicitly.
        /// </summary>
        string Id { get; set; }


        string Nimi { get; set; }


        string Toimik { get; set; }


        string Allasutus { get; set; }


        string Amet { get; set; }


        string Ametniknimi { get; set; }


        string Autentija { get; set; }


        /// <summary>
        /// Nullable, so a header can leave the timestamp absent.
        /// </summary>
        System.Nullable<System.DateTime> Timestamp { get; set; }


        string Ametnik { get; set; }
    }
}
