/*
 * Holds, for one NfeNumeroAdicao and PosicaoFiscal, a shared Pis and Cofins base and the two
 * values, all nullable.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValorItemNcmModel
    {
        public int? NfeNumeroAdicao { get; set; }
        public long? PosicaoFiscal { get; set; }
        public decimal? ValBasePisCofins { get; set; }
        public decimal? ValPis { get; set; }
        public decimal? ValCofins { get; set; }
        
    }

}
