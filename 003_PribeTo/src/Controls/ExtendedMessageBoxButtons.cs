namespace PribeTo.Controls
{
    /// <summary>
    /// Кнопка ExtendedMessageBox: Name - имя члена DialogResult, который она вернёт, Text - надпись
    /// </summary>
    public class ExtendedMessageBoxButtons
    {
        public ExtendedMessageBoxButtons(string name, string text)
        {
            Name = name;
            Text = text;
        }
        public string Name { get; private set; }
        public string Text { get; private set; }
    }
}
