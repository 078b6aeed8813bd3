/*
 * Declares the delegate signature for events that carry a LanguageChangedEventArgs payload.
 */
namespace ModConflictDetector.Translation
{
    public delegate void LanguageChangedHandler(object sender, LanguageChangedEventArgs e);
}
