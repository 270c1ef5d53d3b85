/*
 * Defines an exception carrying a message and the exception that caused it.
 */
using TalriZo.Errors;
using System;

namespace TalriZo.Network.Listener
{
	public class ClientConfigurationException : Exception, IIgnoreDescriptionMatch
	{
		/// <summary>
		/// Passes both arguments unchanged to the base Exception constructor.
		/// </summary>
		public ClientConfigurationException(String message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
