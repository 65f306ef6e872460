/*
 * Row model mapped column by column to uppercase names through Column attributes, and validated by
 * DataAnnotations. Empresa, Revenda and Contato are required and range-checked. The nullable
 * columns carry no Required, so validation accepts null for them, and MaxLength bounds only the
 * string columns.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class NorvinoPromoCartaoModel : NorvinoPromoCartaoBaseModel
    {
        /// <summary>
        /// Accepts 0 to 999999, for example 123456; 1000000 fails with the six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// The bound 9999999999 exceeds int, so the double overload of RangeAttribute applies and
        /// Contato is a long. 9999999999 passes, and 10000000000 fails with the ten-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        [Column("SEQUENCIA")]
        public int? Sequencia { get; set; }
        [MaxLength(100)]
        [Column("CARTAO")]
        public string Cartao { get; set; }
        [MaxLength(50)]
        [Column("TIPO")]
        public string Tipo { get; set; }
        [Column("VAL_UTILIZADO")]
        public double? ValUtilizado { get; set; }
        [Column("DTA_APLICACAO")]
        public DateTime? DtaAplicacao { get; set; }
        [Column("DTA_ATUALIZACAO")]
        public DateTime? DtaAtualizacao { get; set; }
        [Column("DTA_ENVIO")]
        public DateTime? DtaEnvio { get; set; }
        [MaxLength(30)]
        [Column("STATUS")]
        public string Status { get; set; }
        [Column("ID_LOG_INCLUSAO")]
        public long? IdLogInclusao { get; set; }
        [Column("ID_LOG_ENVIO")]
        public long? IdLogEnvio { get; set; }
        [MaxLength(100)]
        [Column("TRANSACAO")]
        public string Transacao { get; set; }
    }
}
