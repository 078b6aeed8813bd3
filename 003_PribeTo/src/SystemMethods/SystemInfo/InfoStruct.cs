/*
 * A heading/value pair printed as "Heading: Value;", e.g. "Count: 8;". ToStringNL adds a line
 * break so several pairs can be stacked into a block.
 */
using System;

namespace PribeTo.SystemMethods.SystemInfo
{
    public struct InfoStruct
    {
        public string Heading { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            return $"{Heading}: {Value};";
        }
        public string ToStringNL()
        {
            return $"{Heading}: {Value};{Environment.NewLine}";
        }
    }
}
