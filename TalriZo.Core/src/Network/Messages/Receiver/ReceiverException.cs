/*
 * Exception for receiver failures that keeps the exception that caused it as its inner exception.
 */
using System;
using TalriZo.Errors;

namespace TalriZo.Network.Messages.Receiver
{
    public class ReceiverException : Exception, IIgnoreDescriptionMatch
    {
        public ReceiverException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
