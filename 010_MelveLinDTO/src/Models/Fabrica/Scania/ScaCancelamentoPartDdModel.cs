/*
 * Describes a record keyed by a long IdCancelaPartDd that carries an IdCancelaJobDd, optional old
 * and new PartId strings and a required event date.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoPartDdBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_CANCELA_PART_DD")]
        public long IdCancelaPartDd { get; set; }
    }

    public class ScaCancelamentoPartDdModel : ScaCancelamentoPartDdBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_CANCELA_JOB_DD")]
        public long IdCancelaJobDd { get; set; }

        /// <summary>
        /// Null passes MaxLength, so both ids are optional; a 37-character string is rejected.
        /// </summary>
        [MaxLength(36)]
        [Column("PARTID_OLD")]
        public string? PartidOld { get; set; }

        [MaxLength(36)]
        [Column("PARTID_NEW")]
        public string? PartidNew { get; set; }

        [Required]
        [Column("DTA_EVENTO")]
        public DateTime DtaEvento { get; set; }
    }
}
