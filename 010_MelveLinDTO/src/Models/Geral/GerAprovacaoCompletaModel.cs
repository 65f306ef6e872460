/*
 * Describes a full approval row. It adds to the base key the contact, Funcao, the requesting and
 * approving users, and the requested and approved percentages and values, each in a plain and a Mo
 * variant. Further nullable fields link the approval to NroOrcamento, NroOs, last-item data, and
 * Partnet and Cumpas order data. The data annotations take effect only when a validator runs, and
 * [Column] names the database column for each property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoCompletaModel : GerAprovacaoBaseModel
    {
        /// <summary>
        /// The upper bound is larger than int.MaxValue, so Contato is long like Aprovacao. A value
        /// such as 10000000000 has 11 digits and fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("FUNCAO")]
        public int Funcao { get; set; }

        /// <summary>
        /// [Required] on a non-nullable char always passes, because the default '\0' is not null.
        /// An omitted value therefore binds as '\0' instead of failing validation.
        /// </summary>
        [Required]
        [Column("TIPO_OPERACAO")]
        public char TipoOperacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO_SOLIC")]
        public int UsuarioSolic { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO_APROV")]
        public int UsuarioAprov { get; set; }

        /// <summary>
        /// Nullable, unlike the required key fields, so rows with no value here still map.
        /// </summary>
        [Column("APROVADO")]
        public char? Aprovado { get; set; }

        /// <summary>
        /// Percentages here use double and money values use decimal. VerificarAprovacaoModel and
        /// DadosSolicitacaoAprovadaModel hold the same figures as decimal, so moving values between
        /// these models needs explicit conversions.
        /// </summary>
        [Column("PER_SOLICITADO")]
        public double? PerSolicitado { get; set; }

        [Column("PER_APROVADO")]
        public double? PerAprovado { get; set; }

        [Column("VAL_SOLICITADO")]
        public decimal? ValSolicitado { get; set; }

        [Column("VAL_APROVADO")]
        public decimal? ValAprovado { get; set; }

        [Column("PER_SOLICITADO_MO")]
        public double? PerSolicitadoMo { get; set; }

        [Column("PER_APROVADO_MO")]
        public double? PerAprovadoMo { get; set; }

        [Column("VAL_SOLICITADO_MO")]
        public decimal? ValSolicitadoMo { get; set; }

        [Column("VAL_APROVADO_MO")]
        public decimal? ValAprovadoMo { get; set; }

        /// <summary>
        /// MaxLength(4000) limits the text length. A null value passes, because the attribute
        /// checks only non-null values.
        /// </summary>
        [MaxLength(4000)]
        [Column("OBS_IDA")]
        public string ObsIda { get; set; }

        [MaxLength(4000)]
        [Column("OBS_VOLTA")]
        public string ObsVolta { get; set; }

        /// <summary>
        /// Condicao is an int here but a string in AprovacaoValor.
        /// </summary>
        [Column("CONDICAO")]
        public int? Condicao { get; set; }

        [Column("CONVENIO")]
        public int? Convenio { get; set; }

        [Column("COD_ULT_ITEM")]
        public int? CodUltItem { get; set; }

        [Column("QTDE_ULT_ITEM")]
        public double? QtdeUltItem { get; set; }

        [Column("VAL_ULT_ITEM")]
        public decimal? ValUltItem { get; set; }

        [Column("PER_DESCONTO_ULT_ITEM")]
        public double? PerDescontoUltItem { get; set; }

        [Column("VAL_DESCONTO_ULT_ITEM")]
        public decimal? ValDescontoUltItem { get; set; }

        [Column("NRO_ORCAMENTO")]
        public long? NroOrcamento { get; set; }

        /// <summary>
        /// ItemAprovado fails validation at 31 or more characters. Null passes.
        /// </summary>
        [MaxLength(30)]
        [Column("ITEM_APROVADO")]
        public string ItemAprovado { get; set; }

        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        [Column("TIPO_SERVICO_OS")]
        public char? TipoServicoOs { get; set; }

        [MaxLength(10)]
        [Column("PEDIDO_PARTNET")]
        public string PedidoPartnet { get; set; }

        [Column("QTDE_BO_PARTNET")]
        public long? QtdeBoPartnet { get; set; }

        [MaxLength(22)]
        [Column("ITEM_PARTNET")]
        public string ItemPartnet { get; set; }

        [Column("REVENDA_PAGAMENTO")]
        public int? RevendaPagamento { get; set; }

        [Column("OPERACAO")]
        public long? Operacao { get; set; }

        [Column("QTDE_BO_CUMPAS")]
        public long? QtdeBoCumpas { get; set; }

        [MaxLength(22)]
        [Column("ITEM_CUMPAS")]
        public string ItemCumpas { get; set; }

        [MaxLength(10)]
        [Column("PEDIDO_CUMPAS")]
        public string PedidoCumpas { get; set; }

        /// <summary>
        /// DtaInclusao has no validation, so an unset value stays null.
        /// </summary>
        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }
    }
}
