namespace Xtee.Core.Adapter
{
    /// <summary>
    /// Serves one request: checks it, answers GET with the adapter version, and hands a POST to
    /// OnServe with the request rewound and the response cleared, so a service may serve the same
    /// wrapper again through another service.
    /// </summary>
    public abstract class AbstractService
    {
        public Envelope.Header.IHeader Serve(HttpContextWrapper wrapper)
        {
            new HttpContextValidator().Validate(wrapper);
            if (wrapper.IsGet)
            {
                wrapper.RespondWithCurrentVersion();
                wrapper.FlushResponse();
                return null;
            }
            wrapper.Initialize();
            return OnServe(wrapper);
        }

        protected abstract Envelope.Header.IHeader OnServe(HttpContextWrapper wrapper);
    }
}
