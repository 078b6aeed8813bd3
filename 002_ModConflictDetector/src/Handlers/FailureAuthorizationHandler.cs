/*
 * Event signature taking a sender and plain EventArgs, with no extra data.
 */
using System;

namespace ModConflictDetector.Handlers
{
    public delegate void FailureAuthorizationHandler(object sender, EventArgs e);
}
