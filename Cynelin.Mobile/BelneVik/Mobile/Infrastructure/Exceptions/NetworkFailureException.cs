/*
 * Parameterless exception type that adds no message or data beyond Exception.
 */
using System;
namespace BelneVik.Mobile.Infrastructure.Exceptions
{
    public class NetworkFailureException : Exception
    {
        public NetworkFailureException()
        {
        }
    }
}
