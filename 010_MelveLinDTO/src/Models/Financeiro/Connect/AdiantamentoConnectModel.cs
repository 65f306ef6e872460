/*
 * Request data for an advance: who asks (Usuario, Departamento), for which Cliente, the decimal
 * Valor, a Historico text, a creation confirmation and a PosId.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    public class AdiantamentoConnectModel : AdiantamentoConnectBase
    {
        public int Usuario { get; set;}
        public int Departamento { get; set;}
        public int Cliente { get; set;}
        public decimal Valor { get; set; }
        public string Historico { get; set; }
        public string ConfirmacaoCriacao { get; set; }
        public string PosId { get; set; }
    }
}
