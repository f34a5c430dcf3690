/*
 * Holds a fixed origin date, set once in the static constructor, and a shared mutable counter.
 */
using System;

namespace Primavera.Internal
{
    internal static class XerParser
    {
        internal static readonly DateTime SerialDateOrigin;
        internal static int Counter;

        static XerParser()
        {
            SerialDateOrigin = new DateTime(1899, 12, 30);
        }
    }
}
