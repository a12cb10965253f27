/*
 * Adapts one HTTP exchange, or a plain request stream with its headers, into buffered request and
 * response data for SOAP processing. The request body and headers are read where they are, while
 * the response is collected in a MemoryStream and a header collection until FlushResponse copies
 * both to the live HttpResponse; without an HttpContext nothing is copied and the buffers stay
 * with the caller. LoadInputMessage and LoadEmptyEnvelope rebuild a message by writing the request
 * headers ahead of the body, SaveMessages stores both sides to files, and accessors that call
 * IsDisposed throw once Dispose has run.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Web;
using log4net;
using Xtee.Core.Adapter.Config;
using Xtee.Core.Adapter.Service.Config;
using Xtee.Core.Envelope.Header;
using Xtee.Core.IO;
using Xtee.Core.Mime.Message;
using Xtee.Core.Utils;

namespace Xtee.Core.Adapter {
    /// <summary>
    /// Class that servers two purposes: as an interceptor and as an adapter to the
    /// HttpContext without expligit dependency to it. Could also be initialized
    /// with two basic streams, one for request and one for response. Must be
    /// initialized inside the using {} block.
    /// </summary>
    public class HttpContextWrapper : IDisposable {

        static readonly ILog Log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

        Stream requestStream;
        Stream responseStream;
        NameValueCollection requestHeaders;
        NameValueCollection responseHeaders;

        readonly IAdapterConfiguration config;
        readonly bool isInitialized;
        HttpContext context;
        bool disposed;
        FileInfo responseFile;
        FileInfo requestFile;
        string destination;
        IXteeOperationInfo operationInfo;

        /// <summary>
        /// Passes the request's input stream and headers to the stream constructor, then keeps the
        /// context so flushing, the URL and the client address can use it; the live response
        /// headers are cleared at the start.
        /// </summary>
        public HttpContextWrapper( HttpContext httpContext, IAdapterConfiguration config )
            : this( ( (HttpContext) AssertUtils.ArgumentNotNull( httpContext, "httpContext" ) ).Request.InputStream,
                httpContext.Request.Headers, config ) {

            context = httpContext;
            context.Response.ClearHeaders();
        }

        /// <summary>
        /// Stays true unless RespondWithFault runs.
        /// </summary>
        bool servedSuccessfully = true;

        /// <summary>
        /// Each exchange starts with an empty response buffer and header set; the request stream
        /// and header collection are kept by reference as given.
        /// </summary>
        public HttpContextWrapper( Stream inputStream, NameValueCollection headers, IAdapterConfiguration config ) {
            responseHeaders = new NameValueCollection();
            responseStream = new MemoryStream();

            this.config = config;

            requestStream = inputStream;
            requestHeaders = headers;

            isInitialized = true;
        }

        /// <summary>
        /// Guard used by most accessors; throws ObjectDisposedException after Dispose.
        /// </summary>
        public void IsDisposed() {
            if ( disposed ) throw new ObjectDisposedException( typeof( HttpContextWrapper ).Name );
        }

        public void Dispose() {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Releases the streams and header collections once; later calls return early because
        /// disposed is set.
        /// </summary>
        protected virtual void Dispose( bool disposing ) {
            if ( disposed )
                return;
            if ( disposing ) {
                if ( requestStream != null ) {
                    requestStream.Dispose();
                    requestStream = null;
                }

                if ( responseStream != null ) {
                    responseStream.Dispose();
                    responseStream = null;
                }

                // When an HttpContext supplied these headers they are the live request's
                // collection, so they are only dropped, not cleared.
                if ( requestHeaders != null ) {
                    if ( context == null )
                        requestHeaders.Clear();
                    requestHeaders = null;
                }

                if ( responseHeaders != null ) {
                    responseHeaders.Clear();
                    responseHeaders = null;
                }
                context = null;
            }

            disposed = true;
        }

        public FileInfo ResponseFile {
            get { IsDisposed(); return responseFile; }
        }

        public FileInfo RequestFile {
            get { IsDisposed(); return requestFile; }
        }

        public IXteeOperationInfo OperationInfo {
            get { IsDisposed(); return operationInfo; }
        }

        public bool ServedSuccessfully {
            get { IsDisposed(); return servedSuccessfully; }
        }

        public NameValueCollection ResponseHeaders {
            get { IsDisposed(); return responseHeaders; }
        }

        public NameValueCollection RequestHeaders {
            get { IsDisposed(); return requestHeaders; }
        }

        public Stream RequestStream {
            get { IsDisposed(); return requestStream; }
        }

        public Stream ResponseStream {
            get { IsDisposed(); return responseStream; }
            set { IsDisposed(); responseStream = value; }
        }

        /// <summary>
        /// Null when the wrapper was built from plain streams.
        /// </summary>
        public Uri RequestUrl {
            get { IsDisposed(); if ( context == null ) return null; return context.Request.Url; }
        }

        public string ClientIpAddress {
            get { IsDisposed(); if ( context == null ) return null; return GetClientIpAddress(); }
        }

        /// <summary>
        /// Prefers the first entry of X-Forwarded-For, so a header listing two addresses yields the
        /// first one, then REMOTE_ADDR; if reading server variables throws, it falls back to
        /// UserHostAddress or the text notAvailable.
        /// </summary>
        string GetClientIpAddress() {
            try {
                var val = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                if ( !string.IsNullOrEmpty( val ) ) {
                    var addresses = val.Split( new[] { ',' } );
                    return addresses[ 0 ];
                }
                return context.Request.ServerVariables["REMOTE_ADDR"];
            } catch ( Exception ) {
                var val = context.Request.UserHostAddress;
                if ( string.IsNullOrEmpty( val ) ) {
                    return "notAvailable";
                }

                return val;
            }
        }

        public string Destination {
            get { IsDisposed(); return destination; }
            set { IsDisposed(); destination = value; }
        }

        /// <summary>
        /// Without an HttpContext the wrapper counts as POST, so the validator demands a request
        /// body.
        /// </summary>
        public bool IsPost {
            get {
                if ( context == null )
                    return true;

                return context.Request.HttpMethod == "POST";
            }
        }

        public bool IsGet {
            get {
                if ( context == null )
                    return false;
                return context.Request.HttpMethod == "GET";
            }
        }

        /// <summary>
        /// Starts an empty outgoing message with an empty envelope stream, using the configured
        /// storage.
        /// </summary>
        public ISoapMessage LoadOutputMessage() {
            var soapMessage = new SoapMessage( config.Storage );
            soapMessage.SetEnvelope( new MemoryStream() );

            return soapMessage;
        }

        /// <summary>
        /// Rebuilds the request as one stream of serialized request headers followed by the request
        /// body, rewound to 0 for parsing; LoadEmptyEnvelope and Initialize set
        /// RequestStream.Position to 0 before this is used.
        /// </summary>
        public ISoapMessage LoadInputMessage() {
            var memoryStream = CombineToStream( RequestHeaders, RequestStream );
            memoryStream.Position = 0;

            return new SoapMessage( memoryStream, config.Storage );
        }

        /// <summary>
        /// Reads the request (from the start) for its header and operation only, sets OperationInfo
        /// from the service the header names, and rewinds the request for the next reader.
        /// </summary>
        public Envelope.EmptySoapEnvelope LoadEmptyEnvelope() {
            IsDisposed();
            RequestStream.Position = 0;
            try {
                using ( var requestMessage = LoadInputMessage() ) {
                    var envelope = new XteeSerializer().Deserialize<Envelope.EmptySoapEnvelope>( requestMessage.GetEnvelope(), requestMessage );
                    operationInfo = envelope.Operation;
                    return envelope;
                }
            } finally {
                // Rewinding in finally means a failed parse still leaves the request readable from
                // the start.
                RequestStream.Position = 0;
            }
        }

        public void FlushResponse() {

            IsDisposed();

            if ( !isInitialized ) {
                Log.Error( "Context must be initialized first in order to flush" );
                throw new Exception( "Context must be initialized first in order to flush" );
            }

            // With a live context, headers are copied first, then the buffered body is rewound and
            // copied to the output stream; without one nothing is sent and the buffers remain for
            // the caller.
            if ( context != null ) {
                MultipartSoapUtils.CopyHeaders( responseHeaders, context.Response );

                responseStream.Position = 0L;
                StreamCopy.BasicCopy( responseStream, context.Response.OutputStream );
            }

            Log.Info( "Client received response" );
        }

        /// <summary>
        /// Replaces the response body with a new MemoryStream rather than truncating it, and
        /// empties the response headers.
        /// </summary>
        public void ClearResponseBuffers() {
            IsDisposed();
            ResponseHeaders.Clear();
            ResponseStream = new MemoryStream();
        }

        /// <summary>
        /// Serializes the headers into MessageHeaders bytes and copies them to the target, so saved
        /// files and rebuilt messages begin with a header block followed by the body.
        /// </summary>
        static void WriteHeaders( NameValueCollection headers, Stream outToFile ) {
            AssertUtils.ArgumentNotNull( headers, "headers" );

            var outHeaders = new MessageHeaders();
            outHeaders.Add( headers );

            StreamCopy.BasicCopy( new MemoryStream( outHeaders.ToByteArray() ), outToFile );
        }

        static Stream CombineToStream( NameValueCollection inputHeaders, Stream stream ) {
            Stream ms = new MemoryStream();

            WriteHeaders( inputHeaders, ms );
            StreamCopy.BasicCopy( stream, ms );

            return ms;
        }

        /// <summary>
        /// Resets the exchange for processing by emptying the response buffers and rewinding the
        /// request body.
        /// </summary>
        public void Initialize() {
            ClearResponseBuffers();
            RequestStream.Position = 0;
        }

        /// <summary>
        /// Without a header, service name and user id both become unavailable in the paths. Request
        /// and response paths differ only in the direction flag given to MessagePathStructure, and
        /// EnsureFolder runs before either file is written.
        /// </summary>
        public void SaveMessages( IHeader header ) {

            IsDisposed();

            var serviceName = ( header == null ) ? "unavailable" : header.GetServiceName();
            var userId = ( header == null ) ? "unavailable" : header.GetUserId();

            var inPath = new MessagePathStructure( config.Storage.MainRoot, true, ClientIpAddress,
               userId, serviceName ).SetFormat( config.Storage.MessagePathFormat ).EnsureFolder().FullPath;

            var outPath = new MessagePathStructure( config.Storage.MainRoot, false, ClientIpAddress,
                userId, serviceName ).SetFormat( config.Storage.MessagePathFormat ).EnsureFolder().FullPath;

            SaveRequest( inPath );
            SaveResponse( outPath );
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file at the path. The body is rewound to 0 so it
        /// is saved whole whatever read it before; RequestFile then points at the saved file.
        /// </summary>
        public void SaveRequest( string path ) {
            IsDisposed();
            using ( Stream outToFile = File.Open( path, FileMode.Create, FileAccess.ReadWrite ) ) {
                WriteHeaders( requestHeaders, outToFile );

                requestStream.Position = 0;
                StreamCopy.BasicCopy( requestStream, outToFile );
            }

            requestFile = new FileInfo( path );
            Log.Info( "Request saved to : [" + path + "]" );
        }

        /// <summary>
        /// Mirrors SaveRequest for the buffered response, rewinding it to 0 and setting
        /// ResponseFile.
        /// </summary>
        public void SaveResponse( string path ) {
            IsDisposed();
            using ( Stream outToFile = File.Open( path, FileMode.Create, FileAccess.ReadWrite ) ) {
                WriteHeaders( responseHeaders, outToFile );

                responseStream.Position = 0;
                StreamCopy.BasicCopy( responseStream, outToFile );
            }

            responseFile = new FileInfo( path );
            Log.Info( "Response saved to : [" + path + "]" );
        }

        /// <summary>
        /// Appends the message body and headers to the buffers without sending them; FlushResponse
        /// does that.
        /// </summary>
        public void WriteToResponse( ISoapMessage outputMessage ) {
            outputMessage.Body.Save( ResponseStream, false );
            ResponseHeaders.Add( outputMessage.Headers );
        }

        /// <summary>
        /// Marks the exchange as failed before the fault is written, then flushes at once, so the
        /// fault needs no separate FlushResponse call.
        /// </summary>
        public void RespondWithFault( Exception exception ) {
            servedSuccessfully = false;
            new TechicalFaultResponder().RespondFault( this, exception, RequestUrl );
            FlushResponse();
        }

        /// <summary>
        /// Only fills the buffers; the caller must still call FlushResponse to send the banner.
        /// </summary>
        public void RespondWithCurrentVersion() {
            new CurrentAdapterVersion().WriteTo( this );
        }

    }

}
