/*
 * Pairs new JunPedidoCapa values with the key of the record they replace.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunPedidoCapaEstruturaUpdateModel
    {
        public JunPedidoCapaModel NovosDadosRegistro { get; set; }
        public JunPedidoCapaBaseModel IdentificadorRegistro { get; set; }
    }
}
