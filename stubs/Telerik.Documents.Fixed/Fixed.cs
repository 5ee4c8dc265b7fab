// Stand-in for Telerik Document Processing, the Telerik.Windows.Documents.Fixed namespaces the app
// imports a PDF with (PdfFormatProvider, PdfImportSettings, RadFixedDocument). Written from the
// app's callers. A PDF is not parsed: the import reads the document's bytes, checks that they are
// a PDF, asks for the user password when the document is encrypted, and keeps both.
using System;
using System.IO;
using System.Text;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Import;
using Telerik.Windows.Documents.Fixed.Model;

namespace Telerik.Windows.Documents.Fixed.Model
{
    /// <summary>An imported PDF document: its bytes and the password it was opened with.</summary>
    public class RadFixedDocument
    {
        internal RadFixedDocument(byte[] data, string password)
        {
            Data = data;
            Password = password;
        }

        internal byte[] Data { get; }
        internal string Password { get; }
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf
{
    public class PdfFormatProvider
    {
        public PdfImportSettings ImportSettings { get; set; } = new PdfImportSettings();

        public RadFixedDocument Import(Stream input)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            byte[] data;
            using (var copy = new MemoryStream())
            {
                input.CopyTo(copy);
                data = copy.ToArray();
            }
            var text = Encoding.ASCII.GetString(data);
            if (!text.StartsWith("%PDF-"))
                throw new InvalidDataException("The stream does not hold a PDF document.");
            string password = null;
            if (text.Contains("/Encrypt"))
                password = ImportSettings.AskUserPassword();
            return new RadFixedDocument(data, password);
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Import
{
    public class PdfImportSettings
    {
        /// <summary>Raised when an encrypted document is imported; the handler sets the password.</summary>
        public event EventHandler<PasswordNeededEventArgs> UserPasswordNeeded;

        internal string AskUserPassword()
        {
            var args = new PasswordNeededEventArgs();
            UserPasswordNeeded?.Invoke(this, args);
            return args.Password;
        }
    }

    public class PasswordNeededEventArgs : EventArgs
    {
        public string Password { get; set; }
    }
}
