/*
 * Maps the per-order service value rows. The base type holds the Empresa, Revenda and ScaPedido
 * key with digit limits, and the derived type adds the segment, ScaConces and value columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaPreviaValAtendimentoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda allows 0 to 99, so 100 fails with the two-digit message.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("SCA_PEDIDO")]
        public int ScaPedido { get; set; }
    }

    public class ScaPreviaValAtendimentoModel : ScaPreviaValAtendimentoBaseModel
    {
        [MaxLength(15)]
        [Column("SCA_DES_SEGMENTO")]
        public string ScaDesSegmento { get; set; }

        [Column("SCA_CONCES")]
        public int? ScaConces { get; set; }

        /// <summary>
        /// Nullable and without a Range, so a missing value stays null and any long is accepted.
        /// </summary>
        [Column("SCA_VALOR_ATENDIMENTO")]
        public long? ScaValorAtendimento { get; set; }
    }
}
