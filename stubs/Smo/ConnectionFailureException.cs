// Stand-in for SMO's Microsoft.SqlServer.Management.Common.ConnectionFailureException.
using System;

namespace Microsoft.SqlServer.Management.Common
{
    /// <summary>
    /// Only this message-and-inner-exception constructor exists here, while SMO's class also offers
    /// others.
    /// </summary>
    public class ConnectionFailureException : Exception
    {
        public ConnectionFailureException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
