/*
 * Carries the Motorista data with validation: three required identifiers, optional numeric
 * documents with digit limits, optional texts with length caps, and MotivoAusencia mapped to a
 * named column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaDadosMotorista
    {
        [Required]
        [Range(0, 999999, ErrorMessage = ("Campo pode ter no máximo de 6 digitos"))]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = ("Campo pode ter no máximo de 2 digitos"))]
        public int Revenda { get; set; }
        [Required]
        [Range(0, (double)9999999999, ErrorMessage = ("Campo pode ter no máximo de 10 digitos"))]
        public long Contato { get; set; }
        public int? NroOs { get; set; }
        [Range(0, 99999999, ErrorMessage = ("Campo pode ter no máximo de 8 digitos"))]
        public int? Motorista { get; set; }
        [MaxLength(15)]
        public string? RgMotorista { get; set; }
        /// <summary>
        /// CnhMotorista allows 15 digits and CpfMotorista 11. Both exceed int, hence the long type
        /// and the double Range bounds. Negative values fail, but a shorter number such as 123
        /// passes.
        /// </summary>
        [Range(0, (double)999999999999999, ErrorMessage = ("Campo pode ter no máximo de 15 digitos"))]
        public long? CnhMotorista { get; set; }
        [Range(0, (double)99999999999, ErrorMessage = ("Campo pode ter no máximo de 11 digitos"))]
        public long? CpfMotorista { get; set; }
        [MaxLength(13)]
        public string? CelularMotorista { get; set; }
        [Required]
        public char MotoristaAusente { get; set; }
        /// <summary>
        /// [Column] names the database column MOTIVO_AUSENCIA for a mapper that reads schema
        /// attributes; no other property here carries such a mapping.
        /// </summary>
        [Column("MOTIVO_AUSENCIA")]
        public int? MotivoAusencia { get; set; }
    }
}
