/*
 * Builds one object that holds both a changed JUN_PEDIDO_CAPA record and the key the row had
 * before the change.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Parameters of an UPDATE of JUN_PEDIDO_CAPA: the new values (registro) under their own names and the key of
    /// the row to change (identificadorRegistro) as Original*.
    /// </summary>
    public class JunPedidoCapaUpdateModel : JunPedidoCapaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalPedido { get; set; }

        /// <summary>
        /// With this constructor every property keeps its default, so a caller filling the object
        /// by hand must also set the Original* key (OriginalPedido otherwise stays 0).
        /// </summary>
        public JunPedidoCapaUpdateModel()
        {
        }

        public JunPedidoCapaUpdateModel(JunPedidoCapaModel registro, JunPedidoCapaBaseModel identificadorRegistro)
        {
            // The two keys are kept apart: if Pedido moves from 10 to 12, OriginalPedido holds 10
            // and Pedido holds 12.
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalPedido = identificadorRegistro.Pedido;

            // Only the properties listed here are copied from registro; any other property of the
            // base model keeps its default.
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            Pedido = registro.Pedido;
            NroOs = registro.NroOs;
            Cliente = registro.Cliente;
            DtaEmissao = registro.DtaEmissao;
            DtaEntrega = registro.DtaEntrega;
            CodigoVendedorAlvodor = registro.CodigoVendedorAlvodor;
            Observacao = registro.Observacao;
            StatusEnvioAlvodor = registro.StatusEnvioAlvodor;
            CodigoEmpresaAlvodor = registro.CodigoEmpresaAlvodor;
            CondicaoPagamentoAlvodor = registro.CondicaoPagamentoAlvodor;
            StatusPedidoAlvodor = registro.StatusPedidoAlvodor;
        }
    }
}
