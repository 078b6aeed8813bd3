/*
 * Exception whose message names the type that a SimsModBase could not be converted to.
 */
using System;

namespace PribeTo.SimsMods.Exceptions
{
    public class SimsModBaseCanNotConvert : Exception
    {
        public SimsModBaseCanNotConvert(Type type) : base("SimsModBase cannot be converted to " + type.Name)
        {
        }
    }
}
