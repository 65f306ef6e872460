using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaKafkaNroOsResult
    {
        [Required]
        [Column("ID_KAFKA")]
        public long IdKafka { get; set; }

        [Required]
        [Column("DTA_LOG")]
        public DateTime DtaLog { get; set; }

        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        [Column("REVENDA")]
        public int? Revenda { get; set; }

        /// <summary>
        /// Kept together with DtaBrirazoTentativa: the retry count and the time of the next attempt
        /// are stored with each event row.
        /// </summary>
        [Required]
        [Column("TENTATIVA")]
        public int Tentativa { get; set; }

        [Column("DTA_BRIRAZO_TENTATIVA")]
        public DateTime? DtaBrirazoTentativa { get; set; }

        [Required]
        [Column("STATUS")]
        public string Status { get; set; }

        [Required]
        [Column("EVENTO_KAFKA")]
        public string EventoKafka { get; set; }

        /// <summary>
        /// The stored event text must fit 500 characters. A longer message fails validation before
        /// it reaches the column.
        /// </summary>
        [Required]
        [Column("MENSAGEM_KAFKA")]
        [MaxLength(500)]
        public string MensagemKafka { get; set; }

        /// <summary>
        /// 36 characters is exactly the length of a hyphenated GUID string, so key and header
        /// values must fit that size.
        /// </summary>
        [Column("KEY_KAFKA")]
        [MaxLength(36)]
        public string KeyKafka { get; set; }

        [Column("HEADER_KAFKA")]
        [MaxLength(36)]
        public string HeaderKafka { get; set; }

        [Column("MENSAGEM_INTEGRACAO")]
        [MaxLength(100)]
        public string MensagemIntegracao { get; set; }

        /// <summary>
        /// MaxLength only checks the length of strings and arrays. On this int? a range bounds
        /// the number to the seven digits of the NRO_OS column.
        /// </summary>
        [Column("NRO_OS")]
        [Range(0, 9999999)]
        public int? NroOs { get; set; }
    }
}
