using System;

namespace gs
{
    /// <summary>
    /// Raised when the backend API cannot serve a call.
    /// </summary>
    public class APIError : Exception
    {
        public APIError(string message) : base(message)
        {
        }
    }
}
