using System.Text;
using System.Web;

namespace Xtee.Core.Adapter {
    /// <summary>
    /// Writes a brief plain-text description with the current version
    /// of x-tee.net adapter to the response
    /// </summary>
    public class CurrentAdapterVersion {

        public static string Text {
            get {
                return string.Concat( "Running X-tee.NET adapter version : ",
                    typeof( CurrentAdapterVersion ).Assembly.GetName().Version );
            }
        }

        public void WriteTo( HttpContextWrapper contextWrapper ) {

            // Clearing first drops any headers or body already buffered, so the banner is the only
            // content.
            contextWrapper.ClearResponseBuffers();

            var data = Encoding.UTF8.GetBytes( Text );

            contextWrapper.ResponseStream.Write( data, 0, data.Length );

            // These headers go into the wrapper's buffered collection; they reach the client only
            // when the wrapper flushes.
            contextWrapper.ResponseHeaders.Add( "SOAPAction", "" );
            contextWrapper.ResponseHeaders.Add( "Mime-Version", "1.0" );
            contextWrapper.ResponseHeaders.Add( "Content-Type", "text/plain" );

        }

    }

}
