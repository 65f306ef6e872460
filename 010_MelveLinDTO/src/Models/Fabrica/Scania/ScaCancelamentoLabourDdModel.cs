/*
 * Describes a record keyed by a long IdCancelaLabourDd that carries an IdCancelaJobDd, optional
 * old and new LabourId strings and a required event date.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoLabourDdBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_CANCELA_LABOUR_DD")]
        public long IdCancelaLabourDd { get; set; }
    }

    public class ScaCancelamentoLabourDdModel : ScaCancelamentoLabourDdBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_CANCELA_JOB_DD")]
        public long IdCancelaJobDd { get; set; }

        /// <summary>
        /// MaxLength lets null pass, so both ids are optional, but a string longer than 36
        /// characters fails.
        /// </summary>
        [MaxLength(36)]
        [Column("LABOURID_OLD")]
        public string? LabouridOld { get; set; }

        [MaxLength(36)]
        [Column("LABOURID_NEW")]
        public string? LabouridNew { get; set; }

        [Required]
        [Column("DTA_EVENTO")]
        public DateTime DtaEvento { get; set; }
    }
}
