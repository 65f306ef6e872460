/*
 * Result row of an advance-request query: a PagamentoQRBeltaroItem extended with status and type
 * texts, the client number and name, and the user name.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using global::MelveLin.DTO.Models.Faturamento;

    public class RetornoConsultaSolicitacaoAdiantamentoConnectModel : PagamentoQRBeltaroItem
    {
        public string StatusTexto { get; set; } 
        public string TipoTexto { get; set; }
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string NomeUsuario { get; set; }
    }
}
