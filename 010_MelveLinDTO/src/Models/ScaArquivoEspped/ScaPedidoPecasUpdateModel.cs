/*
 * Builds one object by plain assignment, keeping only Empresa, Revenda and CodSegmento as
 * Original* values.
 */
namespace MelveLin.DTO.Models.ScaArquivoEspped
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under (Original*) from
    /// registroOriginal.
    /// </summary>
    public class ScaPedidoPecasUpdateModel : ScaPedidoPecasModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalCodSegmento { get; set; }

        /// <summary>
        /// With no parameterless constructor, both arguments are required, and a null for either
        /// throws NullReferenceException. Example: registroOriginal with CodSegmento "A" and
        /// registroBase with CodSegmento "B" give OriginalCodSegmento "A" and CodSegmento "B".
        /// </summary>
        public ScaPedidoPecasUpdateModel(ScaPedidoPecasModel registroBase, ScaPedidoPecasBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalCodSegmento = registroOriginal.CodSegmento;
            // Every ScaPedidoPecasModel property is copied by hand, so a new property stays at its
            // default here until a line is added.
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            CodSegmento = registroBase.CodSegmento;
            CodSegmentoPeca = registroBase.CodSegmentoPeca;
            Pedido = registroBase.Pedido;
            ItemEstoque = registroBase.ItemEstoque;
            AnoPedido = registroBase.AnoPedido;
            DataCadastro = registroBase.DataCadastro;
            Caracteristica = registroBase.Caracteristica;
            TipoEntrada = registroBase.TipoEntrada;
            Quantidade = registroBase.Quantidade;
        }
    }
}
