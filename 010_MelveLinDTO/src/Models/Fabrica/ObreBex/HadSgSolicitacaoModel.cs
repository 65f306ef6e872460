/*
 * Carries every value of one request on top of its inherited key, all as plain settable
 * properties. HadSgSolicitacaoUpdateModel copies each of these properties by hand.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgSolicitacaoModel : HadSgSolicitacaoBaseModel
    {
        public string ClaimAdjusterId { get; set; }
        public int CodAutorizacao { get; set; }
        public string Contato { get; set; }
        public string Defeito { get; set; }
        public string DesItemEstoque { get; set; }
        public string DesProblema { get; set; }
        public string DesResumida { get; set; }
        /// <summary>
        /// The four dates are non-nullable DateTime, so an unset one holds DateTime.MinValue
        /// instead of null.
        /// </summary>
        public DateTime DtaProblema { get; set; }
        public DateTime DtaRetorno { get; set; }
        public DateTime DtaSolicitacao { get; set; }
        public DateTime DtaTransmissao { get; set; }
        public string EstornoRejeicao { get; set; }
        public string InformacaoDealerHd { get; set; }
        public string ItemEstoque { get; set; }
        public string Mais2Anos { get; set; }
        public string Notas { get; set; }
        /// <summary>
        /// NroSolicitacao is an int here, while ObterRegistroHdSgSolicitacaoRequestModel carries it
        /// as a string.
        /// </summary>
        public int NroSolicitacao { get; set; }
        public string Processada { get; set; }
        /// <summary>
        /// QuantidadeDefeituosa is a decimal here but a nullable int in
        /// ObterListaHdSgSolicitacaoResponseModel, so moving the value between them needs a
        /// conversion.
        /// </summary>
        public decimal QuantidadeDefeituosa { get; set; }
        public string ReasonDescription { get; set; }
        public string ReclamacaoCliente { get; set; }
        public string ReclamacaoDetalhada { get; set; }
        public string RetornoValidacao { get; set; }
        public string Servico { get; set; }
        public string Status { get; set; }
        public string TipoGarantia { get; set; }
        public decimal TotalHoras { get; set; }
        public decimal ValDefeituosas { get; set; }
    }
}
