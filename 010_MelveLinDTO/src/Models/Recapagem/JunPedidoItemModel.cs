namespace MelveLin.DTO.Models.Recapagem
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Objeto Json de Pedido de Recapagem Itens
    /// </summary>
    public class JunPedidoItemModel : JunPedidoItemBaseModel
    {
        /// <summary>
        /// Código do item no Alvodor
        /// </summary>
        public long? CodigoItemAlvodor { get; set; }

        /// <summary>
        /// Descrição
        /// </summary>
        [MaxLength(100)]
        public string? Descricao { get; set; }

        /// <summary>
        /// Item de estoque
        /// </summary>
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// Serviço
        /// </summary>
        public int? Servico { get; set; }

        /// <summary>
        /// Quantidade
        /// </summary>
        public decimal? Quantidade { get; set; }

        /// <summary>
        /// Valor Unitário
        /// </summary>
        public decimal? ValUnitario { get; set; }

        /// <summary>
        /// Valor Total
        /// </summary>
        public decimal? ValTotal { get; set; }

        /// <summary>
        /// Valor do Desconto
        /// </summary>
        public decimal? ValDesconto { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        [MaxLength(200)]
        public string? Observacao { get; set; }

        /// <summary>
        /// Movimentação do Alvodor
        /// </summary>
        public int? IdMovimentacaoAlvodor { get; set; }
        
        /// <summary>
        /// Unidade de Medida no Alvodor
        /// </summary>
        [MaxLength(3)]
        public string? UnidadeMedidaAlvodor { get; set; }
    }
}
