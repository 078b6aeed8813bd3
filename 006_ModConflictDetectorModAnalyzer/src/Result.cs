/*
 * Pairs a load kind with its payload, which LoadFile casts by Type.
 */
using ModConflictDetector.ModAnalyzer.Enums;
using System;

namespace ModConflictDetector.ModAnalyzer
{
    public class Result
    {
        public TypesEnum Type { get; set; }
        public Object Reply { get; set; }
    }
}
