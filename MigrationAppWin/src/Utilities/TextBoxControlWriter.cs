using System.IO;
using System.Text;
using System.Windows.Controls;

namespace Migration.App.Win.Utilities;

/// <summary>
/// Appends what is written to its text box on the box's dispatcher, so any thread can write.
/// </summary>
public class TextBoxControlWriter : TextWriter
{
    private readonly TextBox _textBox;

    public TextBoxControlWriter(TextBox textBox)
    {
        _textBox = textBox;
    }

    public override Encoding Encoding => Encoding.UTF8;

    public override void Write(char value)
    {
        Write(value.ToString());
    }

    public override void Write(string value)
    {
        _textBox.Dispatcher.InvokeAsync(() => _textBox.AppendText(value));
    }
}
