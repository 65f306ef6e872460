/*
 * Parses an EYA line of at least 50 characters. CodConc, TipoMargem, CodMargem and TaxaJuros
 * become integers, the five Percent fields stay as five-character text, and DtaValidade is rebuilt
 * from three pieces. Empresa and Revenda are excluded from Entity Framework mapping and are not
 * read from the line.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEyaModel
    {
        public string Fixo { get; set; } = "EYA";

        public ScaSegmentoEyaModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            CodConc = int.Parse(linhaArq.Substring(3, 5));
            TipoMargem = int.Parse(linhaArq.Substring(8, 2));
            CodMargem = int.Parse(linhaArq.Substring(10, 2));
            // The eight characters at offsets 12 to 19 are split 2, 2 and 4 and joined with
            // slashes, so AABBCCCC becomes AA/BB/CCCC. The result is a 10-character string that
            // matches MaxLength(10), and the pieces themselves are not validated.
            DtaValidade = $"{linhaArq.Substring(12, 2)}/{linhaArq.Substring(14, 2)}/{linhaArq.Substring(16, 4)}";
            Percent1 = linhaArq.Substring(20, 5);
            Percent2 = linhaArq.Substring(25, 5);
            Percent3 = linhaArq.Substring(30, 5);
            Percent4 = linhaArq.Substring(35, 5);
            Percent5 = linhaArq.Substring(40, 5);
            // TaxaJuros is parsed as a plain integer, so "00150" gives 150 with no decimal point
            // applied.
            TaxaJuros = int.Parse(linhaArq.Substring(45, 5));
        }

        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int CodConc { get; set; }
        [Range(0, 99, ErrorMessage = ("Campo pode ter no máximo de 2 digitos"))]
        public int TipoMargem { get; set; }
        [Range(0, 99, ErrorMessage = ("Campo pode ter no máximo de 2 digitos"))]
        public int CodMargem { get; set; }
        [MaxLength(10)]
        public string DtaValidade { get; set; }
        [MaxLength(5)]
        public string Percent1 { get; set; }
        [MaxLength(5)]
        public string Percent2 { get; set; }
        [MaxLength(5)]
        public string Percent3 { get; set; }
        [MaxLength(5)]
        public string Percent4 { get; set; }
        [MaxLength(5)]
        public string Percent5 { get; set; }
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int TaxaJuros { get; set; }

        [NotMapped]
        public int Empresa { get; set; }
        [NotMapped]
        public int Revenda { get; set; }
    }
}
