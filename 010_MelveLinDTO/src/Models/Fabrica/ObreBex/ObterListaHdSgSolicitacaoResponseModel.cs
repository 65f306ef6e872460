/*
 * Holds one list row. Unlike ObterConSGItemHdResponseModel, all three prices are non-nullable
 * decimals, so a missing price reads as zero. QuantidadeDefeituosa stays nullable, and Lancamento
 * is a string.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class ObterListaHdSgSolicitacaoResponseModel
    {
        public string ItemEstoque { get; set; }
        public int? QuantidadeDefeituosa { get; set; }
        public int NroOs { get; set; }
        public string NroSgHd { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public string Lancamento { get; set; }
    }
}
