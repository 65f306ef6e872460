/*
 * Slices an EPE line into two 25-character blocks, CampoNulo1 and CampoNulo2, a 13-character
 * ValorPeca and a 6-character ValorIcms, all kept as untrimmed text. The line must be at least 72
 * characters long.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEpeModel
    {
        public string Fixo { get; set; } = "EPE";

        public ScaSegmentoEpeModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            CampoNulo1 = linhaArq.Substring(3, 25);
            ValorPeca = linhaArq.Substring(28, 13);
            CampoNulo2 = linhaArq.Substring(41, 25);
            ValorIcms = linhaArq.Substring(66, 6);
        }

        [MaxLength(25)]
        public string CampoNulo1 { get; set; }
        [MaxLength(13)]
        public string ValorPeca { get; set; }
        [MaxLength(25)]
        public string CampoNulo2 { get; set; }
        [MaxLength(6)]
        public string ValorIcms { get; set; }

    }
}
