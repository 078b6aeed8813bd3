/*
 * Carries data for analyzer events: an exception, a per-file load failure with its path, and a
 * chosen directory. Path and Exception are fixed at construction, while Retry and Ignore stay
 * writable so a handler can set them as its reply.
 */
using System;

namespace ModConflictDetector.ModAnalyzer.Handlers
{
    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public class GetModInfoExceptionEventArgs : EventArgs
    {
        public GetModInfoExceptionEventArgs(string p, Exception e)
        {
            Path = p;
            Exception = e;
        }

        public string Path { get; private set; }
        public Exception Exception { get; private set; }
        public bool Retry { get; set; }
        public bool Ignore { get; set; }
    }

    public class SelectedModeDirectoryEventArgs : EventArgs
    {
        public SelectedModeDirectoryEventArgs(string dir)
        {
            Dir = dir;
        }
        public string Dir { get; private set; }
    }
}
