namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Modelo de comunicação para cadastro de Pedido de Recapagem Itens
    /// </summary>
    public class JunPedidoItemUpdateModel : JunPedidoItemModel
    {
        /// <summary>
        /// Parametro original de Empresa para Alteração
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Parametro original de Revenda para Alteração
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Parametro original de Pedido para Alteração
        /// </summary>
        public int OriginalPedido { get; set; }

        /// <summary>
        /// Parametro original de Sequencia para Alteração
        /// </summary>
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Construtor da Classe (inicializa com os valores recebidos como parâmetros)
        /// </summary>
        /// <param name="registroBase">Registro Básico</param>
        /// <param name="registroOriginal">Registro originao</param>
        public JunPedidoItemUpdateModel(JunPedidoItemModel registroBase, JunPedidoItemBaseModel registroOriginal)
        {
            // The Original* keys come from registroOriginal and locate the stored row; the plain
            // keys come from registroBase and hold the new values, so a key change is possible.
            // Swapping the two sources would search for the new key and change nothing. Only the
            // four key fields are read from registroOriginal, so it may be a bare
            // JunPedidoItemBaseModel.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalPedido = registroOriginal.Pedido;
            this.Pedido = registroBase.Pedido;
            this.OriginalSequencia = registroOriginal.Sequencia;
            this.Sequencia = registroBase.Sequencia;
            // From here every value is copied from registroBase as it stands, nulls included, so a
            // null here clears that field rather than keeping the stored value.
            this.CodigoItemAlvodor = registroBase.CodigoItemAlvodor;
            this.Descricao = registroBase.Descricao;
            this.ItemEstoque = registroBase.ItemEstoque;
            this.Servico = registroBase.Servico;
            this.Quantidade = registroBase.Quantidade;
            this.ValUnitario = registroBase.ValUnitario;
            this.ValTotal = registroBase.ValTotal;
            this.ValDesconto = registroBase.ValDesconto;
            this.Observacao = registroBase.Observacao;
            this.IdMovimentacaoAlvodor = registroBase.IdMovimentacaoAlvodor;
            this.UnidadeMedidaAlvodor = registroBase.UnidadeMedidaAlvodor;
        }
    }
}
