/*
 * Table settings for PDF output: column count, alignment, total width, a locked-width flag and the
 * per-column widths in TamanhoLinhaSemMargens.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech.Pdf
{
    public class PdfPTableModel
    {
        public bool LockedWidth { get; set; }
        public int NumCollumn { get; set; }
        public int HorizontalAlignment { get; set; }
        public float TotalWidth { get; set; }
        public float[] TamanhoLinhaSemMargens { get; set; }
    }
}
