// Stand-in for the transport package's faults (NGX.Transport), which is not to be had here.
// ExceptionForm chooses its short message by these types.
using System;

namespace NGX.Transport
{
    public class TimeoutException : Exception
    {
        public TimeoutException(string message) : base(message) { }
    }
}

namespace NGX.Transport.Fault
{
    public class EndpointUnavailableException : Exception
    {
        public EndpointUnavailableException(string message) : base(message) { }
    }

    public class DestinationUnreachableException : Exception
    {
        public DestinationUnreachableException(string message) : base(message) { }
    }
}
