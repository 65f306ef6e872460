/*
 * Holds three decimal percentages and a gross value, with a ToString that prints them on one line.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000
{
    public class FatEfdReinfValorIrPcc
    {
        public decimal PercParcelaIr { get; set; }
        public decimal PercParcelaPcc { get; set; }
        public decimal PercParcelaPago { get; set; }
        public decimal ValorBruto { get; set; }

        /// <summary>
        /// Labels ValorBruto as VlrBruto and prints it before PercParcelaPago; decimals use the
        /// current culture, so 1.5 may print as 1,5.
        /// </summary>
        public override string ToString()
        {
            return $"PercParcelaIr = {PercParcelaIr}, PercParcelaPcc = {PercParcelaPcc}, VlrBruto = {ValorBruto}, PercParcelaPago = {PercParcelaPago}";
        }
    }
}
