/*
 * Filters for querying advance requests; each filter besides the inherited Empresa and Revenda is
 * nullable, so a null can leave that criterion unset.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using global::MelveLin.DTO.Models.Faturamento;
    using global::MelveLin.DTO.Models.Geral;
    public class ConsultaSolicitacoesAdiantamentoConnectModel : AdiantamentoConnectBase
    {
        public long? Contato { get; set; }
        public int? Cliente { get; set; }
        public int? Usuario { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; } 
        public SituacaoPagamentoQRBeltaro? Status {get;set;}
        public char? Tipo { get; set; }
    }
}
