/*
 * Holds the per-vehicle line of an invoice: the six invoice key fields plus Veiculo, then ValTotal
 * and a set of tax, freight, insurance and discount components.
 */
using System.Text.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FatMovimentoVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public string Veiculo { get; set; }
        /// <summary>
        /// ValTotal is the only non-nullable amount, so it reads 0 when unset while every other
        /// amount reads null.
        /// </summary>
        public decimal ValTotal { get; set; }
        public decimal? ValOpcionais { get; set; }
        public decimal? ValIpi { get; set; }
        public decimal? ValFrete { get; set; }
        /// <summary>
        /// Summing components needs a null coalesce on each term, because a ValFrete of 50 plus a
        /// null ValSeguro yields null, not 50.
        /// </summary>
        public decimal? ValSeguro { get; set; } 
        public decimal? ValPis { get; set; }
        public decimal? ValCofins { get; set; }
        public decimal? ValPisFretePf { get; set; }  
        public decimal? ValCofinsFretePf { get; set; }  
        public decimal? ValPisSubTributaria { get; set; }
        public decimal? ValCofinsSubTributaria { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValIcms { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public decimal? ValIcmsFreteSeguro { get; set; }
        public decimal? ValIcmsFretePf { get; set; }
        public decimal? ValDespAduaneira { get; set; }
        public decimal? ValServicoComander { get; set; }
        public decimal? ValMajoracaoCofins { get; set; }
        public decimal? IcmsDesonerado { get; set; }
        public decimal? ValFcp { get; set; }
    }
}
