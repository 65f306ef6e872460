namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Holds one purchase-order line. It contains the order header, Comlink and demand status
    /// fields, the stock item with its group, brand and description, availability figures, six
    /// monthly values and the ABC/XYZ classes, so each row repeats the order data for its item.
    /// </summary>
    public class ConsultaOrdensCompraResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int OrdemCompra { get; set; }
        public DateTime? DataOrdemCompra { get; set; }
        public char? Origem { get; set; }
        public char? Tipo { get; set; }
        public char? Situacao { get; set; }
        public long? Contato { get; set; }
        public int? Cotacao { get; set; }
        public long? NumeroComlink { get; set; }
        public string StatusComlink { get; set; }
        public int? ToySugestao { get; set; }
        public char? DemandaCriada { get; set; }
        public string Status { get; set; }
        public char? StatusAbreviado { get; set; }
        /// <summary>
        /// This is nullable, while ItemEstoque below is a required int and ItemEstoquePub is a
        /// separate string code.
        /// </summary>
        public int? PecaItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QuantidadeInformada { get; set; }
        public string ItemEdicao { get; set; }
        public int? Grupo { get; set; }
        public string Marca { get; set; }
        public int? Categoria { get; set; }
        public string DesItemEstoque { get; set; }
        public string GrupoDesconto { get; set; }
        public int ItemEstoque { get; set; }
        public string CodigoInvertido { get; set; }
        public string ItemEstoquePub { get; set; }
        public decimal? QuantidadeContabil { get; set; }
        public decimal? TaxaEsgotamento { get; set; }
        public decimal? Alocada { get; set; }
        public DateTime? DataEntradaSaida { get; set; }
        /// <summary>
        /// Mes01 to Mes06 are non-nullable ints, so a month with no value reads as 0 and not as
        /// null.
        /// </summary>
        public int Mes01 { get; set; }
        public int Mes02 { get; set; }
        public int Mes03 { get; set; }
        public int Mes04 { get; set; }
        public int Mes05 { get; set; }
        public int Mes06 { get; set; }
        public string ClassAbcxyz { get; set; }
        public string DescricaoRelatorio { get; set; }
        public decimal? Disponivel { get; set; }
        public string Class_Abcxyz1 { get; set; }

        // Filled by the purchase-order report (RelatorioEmiteOrdemCompraModulo), not by the query.
        public double CustoReposicao { get; set; }
        /// <summary>
        /// Pedido, DtaPedido, QtdePedida and QtdeBaixada are strings, so their dates and quantities
        /// arrive as text and must be parsed before they can be compared or added up.
        /// </summary>
        public string Pedido { get; set; }
        public string DtaPedido { get; set; }
        public string QtdePedida { get; set; }
        public string QtdeBaixada { get; set; }
    }
}
