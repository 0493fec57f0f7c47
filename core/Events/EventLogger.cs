/*
 * Writes event messages to the console through one shared logger instance.
 */
using System;

namespace JallaTra.Core.Events
{
    public class EventLogger
    {
        public static readonly EventLogger Logger = new EventLogger();

        public void logEvent(string message)
        {
            Console.WriteLine(message);
        }
    }
}
