// Stand-in for Spire.PDF (e-iceblue, commercial), which no registry reachable here serves. Only the
// members the project calls: loading a PDF from bytes, encrypting it with a user/owner password
// (Spire.Pdf.Security) and saving it to a stream. The work is handed to iTextSharp.LGPLv2.Core
// (PdfReader + PdfStamper.SetEncryption). The namespaces Spire.Pdf.Graphics and Spire.Pdf.Texts are
// only imported by the callers; they hold the small value types below.
using System;
using System.IO;
using Spire.Pdf.Security;
using SP = iTextSharp.text.pdf;

namespace Spire.Pdf
{
    public class PdfDocument : IDisposable
    {
        private byte[] content;
        private PdfSecurityPolicy security;

        public PdfDocument() { }

        public PdfDocument(byte[] bytes) { LoadFromBytes(bytes); }

        /// <summary>Reads the PDF (it must parse); it is kept to be written again on save.</summary>
        public void LoadFromBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) throw new ArgumentException("Empty PDF.", nameof(bytes));
            var reader = new SP.PdfReader(bytes);
            reader.Close();
            content = (byte[])bytes.Clone();
        }

        public void LoadFromStream(Stream stream)
        {
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            LoadFromBytes(ms.ToArray());
        }

        public void LoadFromFile(string fileName) => LoadFromBytes(File.ReadAllBytes(fileName));

        /// <summary>Applies the policy when the document is saved.</summary>
        public void Encrypt(PdfSecurityPolicy securityPolicy) { security = securityPolicy; }

        public void SaveToStream(Stream stream)
        {
            if (content == null) throw new InvalidOperationException("No document loaded.");
            if (security is PdfPasswordSecurityPolicy pw)
            {
                var reader = new SP.PdfReader(content);
                var stamper = new SP.PdfStamper(reader, stream);
                stamper.Writer.CloseStream = false;
                int owner = string.IsNullOrEmpty(pw.OwnerPassword) ? 0 : 1;
                byte[] ownerPwd = string.IsNullOrEmpty(pw.OwnerPassword) ? null : System.Text.Encoding.UTF8.GetBytes(pw.OwnerPassword);
                stamper.SetEncryption(System.Text.Encoding.UTF8.GetBytes(pw.UserPassword ?? string.Empty), ownerPwd,
                    Permissions(pw.DocumentPrivilege), Algorithm(pw.EncryptionAlgorithm));
                stamper.Close();
                reader.Close();
            }
            else
            {
                stream.Write(content, 0, content.Length);
            }
        }

        public void SaveToFile(string fileName)
        {
            using var fs = File.Create(fileName);
            SaveToStream(fs);
        }

        private static int Algorithm(PdfEncryptionAlgorithm a) => a switch
        {
            PdfEncryptionAlgorithm.RC4_40 => SP.PdfWriter.STANDARD_ENCRYPTION_40,
            PdfEncryptionAlgorithm.RC4_128 => SP.PdfWriter.STANDARD_ENCRYPTION_128,
            PdfEncryptionAlgorithm.AES_128 => SP.PdfWriter.ENCRYPTION_AES_128,
            _ => SP.PdfWriter.ENCRYPTION_AES_256_V3,
        };

        private static int Permissions(PdfDocumentPrivilege p)
        {
            if (p == null || p.IsAllowAll)
                return SP.PdfWriter.ALLOW_PRINTING | SP.PdfWriter.ALLOW_MODIFY_CONTENTS | SP.PdfWriter.ALLOW_COPY
                    | SP.PdfWriter.ALLOW_MODIFY_ANNOTATIONS | SP.PdfWriter.ALLOW_FILL_IN | SP.PdfWriter.ALLOW_SCREENREADERS
                    | SP.PdfWriter.ALLOW_ASSEMBLY | SP.PdfWriter.ALLOW_DEGRADED_PRINTING;
            return 0;
        }

        public void Close() { }

        public void Dispose() { content = null; }
    }
}

namespace Spire.Pdf.Security
{
    public enum PdfEncryptionAlgorithm { RC4_40, RC4_128, AES_128, AES_256 }

    public class PdfDocumentPrivilege
    {
        private PdfDocumentPrivilege(bool allowAll) { IsAllowAll = allowAll; }

        internal bool IsAllowAll { get; }

        public static PdfDocumentPrivilege AllowAll => new PdfDocumentPrivilege(true);
        public static PdfDocumentPrivilege ForbidAll => new PdfDocumentPrivilege(false);
    }

    public abstract class PdfSecurityPolicy { }

    public class PdfPasswordSecurityPolicy : PdfSecurityPolicy
    {
        public PdfPasswordSecurityPolicy(string userPassword, string ownerPassword)
        {
            UserPassword = userPassword; OwnerPassword = ownerPassword;
        }

        public string UserPassword { get; }
        public string OwnerPassword { get; }
        public PdfEncryptionAlgorithm EncryptionAlgorithm { get; set; } = PdfEncryptionAlgorithm.AES_128;
        public PdfDocumentPrivilege DocumentPrivilege { get; set; } = PdfDocumentPrivilege.AllowAll;
    }
}

namespace Spire.Pdf.Graphics
{
    /// <summary>An RGB colour (imported namespace; value type only).</summary>
    public struct PdfRGBColor
    {
        public PdfRGBColor(byte r, byte g, byte b) { R = r; G = g; B = b; }

        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
    }
}

namespace Spire.Pdf.Texts
{
    /// <summary>Text search options (imported namespace; value type only).</summary>
    [Flags]
    public enum TextFindParameter { None = 0, IgnoreCase = 1, WholeWord = 16 }
}
