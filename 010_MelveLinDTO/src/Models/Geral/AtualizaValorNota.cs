/*
 * Carries the six-field key and nine optional decimal values: Pis and Cofins amounts and bases,
 * their Outros counterparts, and TotCustoMedio.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class AtualizaValorNota
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string TipoTransacao { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public int Contador { get; set; }

        /// <summary>
        /// Every value field is decimal?, so null stays distinct from 0 and an unset field reads as
        /// null, not zero.
        /// </summary>
        public decimal? ValPis { get; set; }

        public decimal? ValCofins { get; set; }

        public decimal? ValBasePis { get; set; }

        public decimal? ValBaseCofins { get; set; }

        public decimal? TotCustoMedio { get; set; }

        public decimal? PisOutros { get; set; }

        public decimal? CofinsOutros { get; set; }

        public decimal? BasePisOutros { get; set; }

        public decimal? BaseCofinsOutros { get; set; }
    }
}
