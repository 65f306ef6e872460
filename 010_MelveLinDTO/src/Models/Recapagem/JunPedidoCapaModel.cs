/*
 * Adds fields to the key. NroOs, DtaEntrega and CondicaoPagamentoAlvodor are nullable, while
 * Cliente and CodigoVendedorAlvodor read 0 and the two char status fields read '\0' when unset.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunPedidoCapaModel : JunPedidoCapaBaseModel
    {
        public int? NroOs { get; set; }
        public int Cliente { get; set; }
        public DateTime DtaEmissao { get; set; }
        public DateTime? DtaEntrega { get; set; }
        public int CodigoVendedorAlvodor { get; set; }
        public string Observacao { get; set; }
        public char StatusEnvioAlvodor { get; set; }
        public string CodigoEmpresaAlvodor { get; set; }
        public int? CondicaoPagamentoAlvodor { get; set; }
        public char StatusPedidoAlvodor { get; set; }
    }
}
