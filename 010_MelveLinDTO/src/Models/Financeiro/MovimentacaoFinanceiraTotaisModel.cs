namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// Column totals for one side, payables or receivables, of the query.
    /// </summary>
    public class MovimentacaoFinanceiraTotaisModel
    {
        /// <summary>
        /// Total do campo Valor Titulo
        /// </summary>
        public double TotalTitulo { get; set; }

        /// <summary>
        /// Total do campo valor a vencer
        /// </summary>
        public double TotalVencer { get; set; }

        /// <summary>
        /// Total do campo valor vencido
        /// </summary>
        public double TotalVencido { get; set; }

        /// <summary>
        /// Total do campo valor devolução
        /// </summary>
        public double TotalDevolucao { get; set; }

        /// <summary>
        /// Total do campo valor do juro
        /// </summary>
        public double TotalJuro { get; set; }

        /// <summary>
        /// Total do campo valor do acrescimo
        /// </summary>
        public double TotalAcrescimo { get; set; }

        /// <summary>
        /// Total do campo valor do desconto
        /// </summary>
        public double TotalDesconto { get; set; }

        /// <summary>
        /// Total do campo valor do pagamento
        /// </summary>
        public double TotalPago { get; set; }

        /// <summary>
        /// Total of the paid or received column; the name does not say which side, that depends on
        /// the owning property.
        /// </summary>
        public double TotalPagRec { get; set; }
    }
}
