// Stand-in for Microsoft.Windows.Shell.dll (WPF Shell Integration Library), which no package registry serves.
// App() loads the embedded Resources/Microsoft.Windows.Shell.dll with Assembly.Load and the program calls none
// of its members, so this assembly is empty: only its name matters.
