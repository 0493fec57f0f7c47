/*
 * Prefixes an exception's full ToString text, stack included, with a tag.
 */
using System;

namespace JallaTra.Core.Logging
{
    public static class Logging
    {
        public static string GetStackTrace(Exception ex, string tag)
        {
            return tag + ": " + ex;
        }
    }
}
