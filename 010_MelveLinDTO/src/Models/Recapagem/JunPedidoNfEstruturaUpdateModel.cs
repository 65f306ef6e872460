namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Modelo de comunicação para Estrutura de Itens
    /// </summary>
    public class JunPedidoNfEstruturaUpdateModel
    {
        /// <inheritdoc cref="JunPedidoNfModel"/>
        public JunPedidoNfModel? NovosDadosRegistro { get; set; }

        /// <inheritdoc cref="JunPedidoNfBaseModel"/>
        public JunPedidoNfBaseModel? IdentificadorRegistro { get; set; }
    }
}
