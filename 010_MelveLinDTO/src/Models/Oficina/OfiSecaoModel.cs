/*
 * Models a workshop section keyed by Empresa, Revenda and SecaoOficina, a search filter scoped to
 * one Empresa and Revenda, and a reduced number-and-description pair.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiSecaoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("SECAO_OFICINA")]
        public int SecaoOficina { get; set; }

        [Required]
        [StringLength(40, MinimumLength = 0)]
        [Column("DES_SECAO")]
        public string? DesSecao { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only one of the six uppercase
        /// letters passes: "M" is accepted, while "m" or "MO" is rejected. Null fails only through
        /// Required.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        [RegularExpression("[FGMOPR]", ErrorMessage = "F -> Funilaria  G -> Revisão Gratuíta  M -> Mecanica  O -> Outras  P -> Pintura  R -> Serviço rápido")]
        [Column("IDENTIFICACAO")]
        public string? Identificacao { get; set; }

        /// <summary>
        /// A whole percent from 0 to 100 inclusive.
        /// </summary>
        [Required]
        [Range(0, 100)]
        [Column("PERCENTUAL_TEMPO")]
        public int PercentualTempo { get; set; }

        /// <summary>
        /// This field is optional, so null passes. An empty string fails the one-character length,
        /// and only "N" or "S" satisfy the pattern.
        /// </summary>
        [StringLength(1, MinimumLength = 1)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        [Column("MOSTRARNATORRE")]
        public string? MostrarNaTorre { get; set; }

        [StringLength(3, MinimumLength = 0)]
        [Column("ABREVIATURA_SECAO")]
        public string? AbreviaturaSecao { get; set; }
    }

    public class OfiSecaoSelRegistro : Utils.CNPComponentes.BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class DadosSecaoModel
    {
        [Required]
        [Column("SECAO_OFICINA")]
        public int SecaoOficina { get; set; }

        [Required]
        [StringLength(40, MinimumLength = 0)]
        [Column("DES_SECAO")]
        public string? DesSecao { get; set; }
    }
}
