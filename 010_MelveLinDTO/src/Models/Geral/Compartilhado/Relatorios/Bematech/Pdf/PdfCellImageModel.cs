/*
 * Logo bytes plus border, width and height as ints for placing an image in a PDF cell.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech.Pdf
{
    public class PdfCellImageModel
    {
        public byte[] LogoMarcaImage { get; set; }
        public int BorderImage { get; set; }
        public int WidthImage { get; set; }
        public int HeightImage { get; set; }
    }
}
