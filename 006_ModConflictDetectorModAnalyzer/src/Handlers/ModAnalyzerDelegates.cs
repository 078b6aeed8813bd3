/*
 * Declares the delegate signatures for analyzer events. Most take a sender and event args, but
 * GetDirectoryGameHandler takes nothing and returns a directory path, which Game uses as its
 * fallback.
 */
using System;

namespace ModConflictDetector.ModAnalyzer.Handlers
{
    public delegate void ExceptionHandler(object sender, ExceptionEventArgs e);

    public delegate void BeforeStartingRunWorkerAsyncHandler(object sender, EventArgs e);

    public delegate void GetModInfoExceptionEventHandler(object sender, GetModInfoExceptionEventArgs e);

    public delegate void SelectedModeDirectoryHandler(object sender, SelectedModeDirectoryEventArgs e);

    public delegate void SelectedModeFileHandler(object sender, EventArgs e);

    public delegate void SelectedModeFilesHandler(object sender, EventArgs e);

    public delegate string GetDirectoryGameHandler();
}
