/*
 * Loads an assembly from a raw byte array held in memory.
 */
using System.Reflection;
namespace PribeTo.SimsMods
{
    public class App
    {
        public static Assembly AssemblyLoad(byte[] s)
        {
            return Assembly.Load(s);
        }
    }
}
