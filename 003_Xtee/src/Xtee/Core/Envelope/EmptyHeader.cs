/*
 * Header with no fields beyond IHeader: the three values are settable auto-properties, and each is
 * null until assigned.
 */
namespace Xtee.Core.Envelope
{
    public class EmptyHeader : IHeader
    {
        public string Service
        {
            get;
            set;
        }

        public string UserId
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }
    }
}
