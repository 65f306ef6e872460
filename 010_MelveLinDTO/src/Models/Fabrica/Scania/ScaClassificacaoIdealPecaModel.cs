/*
 * Describes a record keyed by IdClassificacaoIdeal, Empresa and Revenda, with the subclass holding
 * the stock item, an optional ideal quantity and an optional classification.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaClassificacaoIdealPecaBaseModel
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID_CLASSIFICACAO_IDEAL")]
        public int IdClassificacaoIdeal { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class ScaClassificacaoIdealPecaModel : ScaClassificacaoIdealPecaBaseModel
    {
        /// <summary>
        /// An optional string of up to eight characters.
        /// </summary>
        [MaxLength(8)]
        [Column("DATA_MOVTO")]
        public string? DataMovto { get; set; }

        /// <summary>
        /// int.MaxValue is 2147483647, the largest int, so this check rejects only negative
        /// numbers.
        /// </summary>
        [Range(0, int.MaxValue, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// QtdEstoqueIdeal and TipoClassificacao have no validation and may be null.
        /// </summary>
        [Column("QTD_ESTOQUE_IDEAL")]
        public int? QtdEstoqueIdeal { get; set; }

        [Column("TIPO_CLASSIFICACAO")]
        public char? TipoClassificacao { get; set; }
    }
}
