/*
 * Cuts an EPC line into four text blocks of 16, 56, 16 and 56 characters after the prefix. Nothing
 * is parsed, so the constructor can only throw on a line shorter than 147 characters (3 + 144).
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEpcModel
    {
        public string Fixo { get; set; } = "EPC";

        public ScaSegmentoEpcModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            CabecalhoEspecial01 = linhaArq.Substring(3, 16);
            CabecalhoEspecial02 = linhaArq.Substring(19, 56);
            CabecalhoEspecial03 = linhaArq.Substring(75, 16);
            CabecalhoEspecial04 = linhaArq.Substring(91, 56);
        }

        [MaxLength(16)]
        public string CabecalhoEspecial01 { get; set; }
        [MaxLength(56)]
        public string CabecalhoEspecial02 { get; set; }
        [MaxLength(16)]
        public string CabecalhoEspecial03 { get; set; }
        [MaxLength(56)]
        public string CabecalhoEspecial04 { get; set; }
    }
}
