/*
 * Declares a parameterless exception type that carries no message or data beyond what the base
 * Exception has.
 */
using System;

namespace com.cynelin.co.app.AndroidServices.Exceptions
{
    public class NoSubscriptionForUserException : Exception
    {
        public NoSubscriptionForUserException() { }
    }
}
