using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// Allows text to be written out to a TextBox control.
    /// </summary>
    public sealed class TextBoxWriter : TextWriter
    {
        private delegate void TextBoxTextParameter(string text);

        private TextBoxTextParameter _invoker;
        private TextBox _box;

        public TextBoxWriter(TextBox box)
        {
            _box = box;
            // Bound once so that calls from other threads can marshal AppendText to the UI thread.
            _invoker = new TextBoxTextParameter(_box.AppendText);
        }

        public override Encoding Encoding
        {
            get { return Encoding.Default; }
        }

        /// <summary>
        /// Calls from other threads are queued with BeginInvoke and return at once; the text goes
        /// in later, in queue order.
        /// </summary>
        public override void Write(string value)
        {
            try
            {
                if( _box.InvokeRequired )
                    _box.BeginInvoke(_invoker, new object[] { value.Replace("\n", NewLine) });
                else
                    _box.AppendText(value.Replace("\n", NewLine));
            }
            catch (Exception)
            {
            }
        }

        public override void WriteLine(string value)
        {
            try
            {
                Write(value);
                WriteLine();
            }
            catch (Exception)
            {
            }
        }

        public override void WriteLine()
        {
            try
            {
                if( _box.InvokeRequired )
                    _box.BeginInvoke(_invoker, new object[] { NewLine });
                else
                    _box.AppendText(NewLine);
            }
            catch(Exception)
            {
            }
        }
    }
}
