namespace MelveLin.DTO.Models.Recapagem
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Objeto base para Json de Pedido de Recapagem Nota Fiscal
    /// </summary>
    public class JunPedidoNfBaseModel
    {
        /// <summary>
        /// CD_EMPRESA
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// CD_REVENDA
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// CD_SEQUENCIA
        /// </summary>
        [Required]
        public int Sequencia { get; set; }
    }

    /// <summary>
    /// Objeto Json de Pedido de Recapagem Nota Fiscal
    /// </summary>
    public class JunPedidoNfModel : JunPedidoNfBaseModel
    {
        /// <summary>
        /// CD_PEDIDO
        /// </summary>
        [Required]
        public int Pedido { get; set; }

        /// <summary>
        /// NR_NOTA_FISCAL
        /// </summary>
        [Required]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// NR_SERIE_NF
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; } = null!;

        /// <summary>
        /// CD_TIPO_TRANSACAO
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; } = null!;

        /// <summary>
        /// NR_CONTADOR
        /// </summary>
        [Required]
        public int Contador { get; set; }

        /// <summary>
        /// TP_NOTA
        /// </summary>
        [Required]
        [RegularExpression("[RDF]", ErrorMessage = "Apenas os caracteres R, D ou F são permitidos")]
        public char TipoNota { get; set; }

        /// <summary>
        /// OBS_PROTOCOLO
        /// </summary>
        [MaxLength(200)]
        public string? Observacao { get; set; }
    }
}
