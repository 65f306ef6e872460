/*
 * Describes a record keyed by a long IdCancelaJobDd that carries an IdCancelaDd, optional old and
 * new JobId strings of up to 36 characters, and a required event date.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoJobDdBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_CANCELA_JOB_DD")]
        public long IdCancelaJobDd { get; set; }
    }

    public class ScaCancelamentoJobDdModel : ScaCancelamentoJobDdBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_CANCELA_DD")]
        public long IdCancelaDd { get; set; }

        [MaxLength(36)]
        [Column("JOBID_OLD")]
        public string? JobidOld { get; set; }

        [MaxLength(36)]
        [Column("JOBID_NEW")]
        public string? JobidNew { get; set; }

        [Required]
        [Column("DTA_EVENTO")]
        public DateTime DtaEvento { get; set; }
    }
}
