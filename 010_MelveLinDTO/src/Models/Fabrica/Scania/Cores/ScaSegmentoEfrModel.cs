/*
 * Reads an EFR line into a three-character cost type and two 14-digit totals, taken from offsets
 * 3, 6 and 20. A line shorter than 34 characters makes Substring throw.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfrModel
    {
        public string Fixo { get; set; } = "EFR";

        public ScaSegmentoEfrModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            TipoCustoPeca = linhaArq.Substring(3, 3);
            // long.Parse accepts surrounding spaces and a sign, but it throws FormatException on
            // an all-blank field.
            VlrTotalReclPeca = long.Parse(linhaArq.Substring(6, 14));
            VlrTotalAprovadaPeca = long.Parse(linhaArq.Substring(20, 14));
        }

        [MaxLength(3)]
        public string TipoCustoPeca { get; set; }
        [Range(0, 99999999999999, ErrorMessage = ("Campo pode ter no máximo de 14 digitos"))]
        public long VlrTotalReclPeca { get; set; }
        [Range(0, 99999999999999, ErrorMessage = ("Campo pode ter no máximo de 14 digitos"))]
        public long VlrTotalAprovadaPeca { get; set; }
    }
}
