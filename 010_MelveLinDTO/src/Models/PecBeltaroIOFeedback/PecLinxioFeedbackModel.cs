/*
 * Describes one feedback row and adds Empresa, Revenda, the Tipo and Origem characters, and text
 * and date fields to the inherited Id. Each property is mapped to its column by [Column]. The
 * Range and MaxLength attributes set the limits that data annotation validation checks.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.PecBeltaroIOFeedback
{
    public class PecLinxioFeedbackModel : PecLinxioFeedbackBaseModel
    {
        /// <summary>
        /// Range 0 to 999999 admits six digits, so 999999 passes and 1000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Admits 0 to 99, so a Revenda of 100 fails validation.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("TIPO")]
        public char Tipo { get; set; }

        [Required]
        [Column("ORIGEM")]
        public char Origem { get; set; }

        /// <summary>
        /// MaxLength fails validation when a string is longer than its count, for example a
        /// 201-character AdicInfoStack. A null passes, since MaxLength ignores null.
        /// </summary>
        [MaxLength(200)]
        [Column("ADIC_INFO_STACK")]
        public string? AdicInfoStack { get; set; }

        [MaxLength(10)]
        [Column("CODE")]
        public string? Code { get; set; }

        [MaxLength(100)]
        [Column("DES_CODE")]
        public string? DesCode { get; set; }

        [MaxLength(100)]
        [Column("MSG_REFERENCIA")]
        public string? MsgReferencia { get; set; }

        [MaxLength(100)]
        [Column("ENTITY_ID")]
        public string? EntityId { get; set; }

        [MaxLength(100)]
        [Column("TOPIC_ID")]
        public string? TopicId { get; set; }

        [MaxLength(250)]
        [Column("MESSAGE")]
        public string? Message { get; set; }

        /// <summary>
        /// CreatedAt and ProcessedDate are nullable, so a row can have neither date set.
        /// </summary>
        [Column("CREATED_AT")]
        public DateTime? CreatedAt { get; set; }

        [MaxLength(200)]
        [Column("APPLICATION_ID")]
        public string? ApplicationId { get; set; }

        [Column("PROCESSED_DATE")]
        public DateTime? ProcessedDate { get; set; }

        [MaxLength(250)]
        [Column("TECNICAL_MESSAGE")]
        public string? TecnicalMessage { get; set; }

        [MaxLength(200)]
        [Column("FEEDBACK_CODE")]
        public string? FeedbackCode { get; set; }
    }
}
