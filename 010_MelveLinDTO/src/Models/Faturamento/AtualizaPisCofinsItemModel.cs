/*
 * Holds the Pis and Cofins bases and values, including the Outros variants, and ValCustoMedio for
 * one item row given by Empresa, Revenda, TipoTransacao, note number, series, Contador and Ordem.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AtualizaPisCofinsItemModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public int Ordem { get; set; }
        /// <summary>
        /// ItemEstoque is the only nullable field here, and every amount is a double that reads as
        /// 0 when never set.
        /// </summary>
        public int? ItemEstoque { get; set; }
        public double ValPis { get; set; }
        public double ValCofins { get; set; }
        public double BasePis { get; set; }
        public double BaseCofins { get; set; }
        public double ValCustoMedio { get; set; }
        public double ValPisOutros { get; set; }
        public double ValCofinsOutros { get; set; }
        public double BasePisOutros { get; set; }
        public double BaseCofinsOutros { get; set; }
    }
}
