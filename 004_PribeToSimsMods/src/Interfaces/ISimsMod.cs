/*
 * Contract for a loaded mod file. It exposes its kind codes, file info, open stream and a settable
 * int category, plus conversions to the three concrete types and Disabling.
 */
using System;
using System.IO;
using PribeTo.SimsMods.Enums;

namespace PribeTo.SimsMods.Interfaces
{
    public interface ISimsMod : IDisposable
    {
        TypeISimsModEnum TypeISimsMod { get; }
        ExtensionsTypeFile ExtType { get; }
        FileInfo AboutFile { get; }
        FileStream StreamFile { get; }
        int Categories { get; set; }
        SimsModPackage ToSimsModPackage();
        SimsModScript ToSimsModScript();
        SimsModDisabled ToSimsModDisabled();
        void Disabling();
    }
}
