// Written for the build: thrown by ExtensionParser for an extension no DocumentFormat names.
using System;

namespace Cynelin.Shared.Domain.Exceptions
{
    public class UnsupportedFileFormatException : Exception
    {
        public UnsupportedFileFormatException(string message) : base(message)
        {
        }
    }
}
