/*
 * One row of the request list. Lancamento and ScLinha are text and NumeroDn is an integer, unlike
 * the string NumeroDn in GmcSgSolicitacaoUpdateModel. The three prices are decimals.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ObterListaGmcSgSolicitacaoResponseModel
    {
        public string Chassi { get; set; }
        public string Conjunto { get; set; }
        public string ItemEstoque { get; set; }
        public string Lancamento { get; set; }
        public int NroOs { get; set; }
        public int NumeroDn { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal QuantidadeDefeituosa { get; set; }
        public string ScLinha { get; set; }
    }
}
