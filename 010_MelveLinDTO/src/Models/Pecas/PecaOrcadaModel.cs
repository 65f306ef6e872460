namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Quantity allocated for a budgeted part. Both fields are nullable and unvalidated.
    /// </summary>
    public class PecaOrcadaModel
    {
        /// <summary>
        /// IDENTIFICA POR QUE ITEM A PEÇA EXISTE NO ESTOQUE.
        /// </summary>
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// INDICA A QUANTIDADE ALOCADA
        /// </summary>
        public decimal? QtdAlocada { get; set; }

    }
}
