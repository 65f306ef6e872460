/*
 * Query filters with lower-case names. The one-letter options are char, and everything else is a
 * string, including dataAtual, dataAbertura, dataFechamento and revenda.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacConsultaContatoEntradaModel
    {
        /// <summary>
        /// Each char filter reads '\0' when unset.
        /// </summary>
        public char tipoDeFiltro { get; set; }
        public string origemContato { get; set; }
        public string eventos { get; set; }
        public string usuarios { get; set; }
        public char semParticipacao { get; set; }
        public char situacaoContato { get; set; }
        public string subtipoTrafego { get; set; }
        public string trafego { get; set; }
        public string timeVenda { get; set; }
        public string dataAtual { get; set; }
        public char resgate { get; set; }
        public char acaoCorretiva { get; set; }
        public char abertoFechado { get; set; }
        public string revenda { get; set; }
        public string dataAbertura { get; set; }
        public string dataFechamento { get; set; }
    }
}
