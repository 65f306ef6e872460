namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Modelo de comunicação para Estrutura de Itens
    /// </summary>
    public class JunPedidoItemEstruturaUpdateModel
    {
        /// <inheritdoc cref="JunPedidoItemModel"/>
        public JunPedidoItemModel? NovosDadosRegistro { get; set; }

        /// <inheritdoc cref="JunPedidoItemBaseModel"/>
        public JunPedidoItemBaseModel? IdentificadorRegistro { get; set; }
    }
}
