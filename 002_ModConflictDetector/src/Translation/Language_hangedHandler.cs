namespace ModConflictDetector.Translation
{
    public delegate void LanguageСhangedHandler(object sender, LanguageСhangedEventArgs e);
}
