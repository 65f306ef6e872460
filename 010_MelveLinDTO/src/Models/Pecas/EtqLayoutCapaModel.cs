namespace MelveLin.DTO.Models.Pecas
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Key-only base, so identifying a layout needs just IdLayout.
    /// </summary>
    public class EtqLayoutCapaBaseModel
    {
        /// <summary>
        /// Range 0..999 matches the three-digit ID_LAYOUT column. Required cannot fail on an int,
        /// because an unset value is 0.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no m\u00e1ximo de 3 digitos")]
        [Column(@"ID_LAYOUT")]
        public int IdLayout { get; set; }
    }

    /// <summary>
    /// Layout header for a label roll. All physical measures are decimal centimetres.
    /// </summary>
    public class EtqLayoutCapaModel : EtqLayoutCapaBaseModel
    {
        [MaxLength(200)]
        [Column(@"NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// 1 para 300dpi;
        /// 2 para 600dpi;
        /// </summary>
        [Column(@"RESOLUCAO_ZEBRA")]
        public int ResolucaoZebra { get; set; }

        /// <summary>
        /// Null when the layout was never changed.
        /// </summary>
        [Column(@"DTA_ALTERACAO")]
        public DateTime? DtaAlteracao { get; set; }

        //decimal
        [Column(@"USUARIO_ALTERACAO")]
        public decimal? UsuarioAlteracao { get; set; }

        /// <summary>
        /// Largura em centímetros do rolo
        /// </summary>
        [Required]
        [Column(@"LARGURA_ROLO")]
        public decimal LarguraRolo { get; set; }

        /// <summary>
        /// margem esquerda em centímetros
        /// </summary>
        [Required]
        [Column(@"MARGEM_ESQUERDA")]
        public decimal MargemEsquerda { get; set; }

        /// <summary>
        /// Espaço entre etiquetas em centímetros
        /// </summary>
        [Required]
        [Column(@"ESPACO_ETIQUETAS")]
        public decimal EspacoEtiquetas { get; set; }

        /// <summary>
        /// Quantidade de colunas na capa
        /// </summary>
        [Required]
        //decimal
        [Range(0, 99, ErrorMessage = "Campo pode ter no m\u00e1ximo de 2 digitos")]
        [Column(@"QTD_COLUNAS")]
        public int QtdColunas { get; set; }

        /// <summary>
        /// Largura em centímetros de cada etiqueta
        /// </summary>
        [Required]
        [Column(@"LARGURA_ETIQUETA")]
        public decimal LarguraEtiqueta { get; set; }

        /// <summary>
        /// Altura em centímetros de cada etiqueta
        /// </summary>
        [Required]
        [Column(@"ALTURA_ETIQUETA")]
        public decimal AlturaEtiqueta { get; set; }
    }
}
