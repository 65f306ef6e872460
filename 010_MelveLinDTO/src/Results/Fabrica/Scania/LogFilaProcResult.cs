/*
 * Maps one log row onto typed properties: each Column attribute names the database column the
 * value is read from or written to, MaxLength sets text limits for validation, and Required marks
 * DtaLog.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class LogFilaProcResult
    {
        [Column("SEQUENCIA")]
        [MaxLength(12)]
        public int Sequencia { get; set; }

        [Required]
        [Column("DTA_LOG")]
        public DateTime DtaLog { get; set; }

        [Column("DESCRICAO")]
        [MaxLength(300)]
        public string Acao { get; set; }

        [Column("SEVERIDADE")]
        [MaxLength(300)]
        public string DesSeveridade { get; set; }

        [Column("DESCRICAO")]
        [MaxLength(11)]
        public string DesProcesso { get; set; }

        [Column("DESCRICAO")]
        [MaxLength(11)]
        public string DesSequencia { get; set; }

        /// <summary>
        /// Detalhamento has no MaxLength, so validation puts no length limit on the exception text.
        /// </summary>
        [Column("MESSAGE_EXCEPTION")]
        public string Detalhamento { get; set; }
    }
}
