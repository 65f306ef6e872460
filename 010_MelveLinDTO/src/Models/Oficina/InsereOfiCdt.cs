/*
 * Describes one row whose properties map to upper-case column names through [Column]. Validation
 * attributes cap the numeric keys by digit count and TipoServico at six characters, and every hour
 * value is a nullable double.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class InsereOfiCdt
    {
        /// <summary>
        /// The range is inclusive: 999999 passes and 1000000 fails with the six-digit message;
        /// [Required] on a non-nullable int is met by 0.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("MECANICO")]
        public int Mecanico { get; set; }

        [Required]
        [Column("DTA_INICIO")]
        public DateTime DtaInicio { get; set; }

        /// <summary>
        /// Sequencia is limited to 0 through 99, so a hundredth entry, 100, fails validation.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SECAO_OFICINA")]
        public int SecaoOficina { get; set; }

        [Column("SERVICO")]
        public int? Servico { get; set; }

        /// <summary>
        /// A null TipoServico passes MaxLength; seven or more characters fail.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO")]
        public string? TipoServico { get; set; }

        [Column("EXECUTADO_SECAO")]
        public int? ExecutadoSecao { get; set; }

        /// <summary>
        /// The hours are double here but decimal in GravaCdtRequest, so copying them takes an
        /// explicit cast.
        /// </summary>
        [Column("HORA_REAL")]
        public double? HoraReal { get; set; }

        [Column("DTA_ENCERRAMENTO")]
        public DateTime? DtaEncerramento { get; set; }

        [Column("TIPO_HORA")]
        public char? TipoHora { get; set; }

        [Column("HORA_PADRAO")]
        public double? HoraPadrao { get; set; }

        [Column("HORA_COBRADA")]
        public double? HoraCobrada { get; set; }

        [Column("HORA_MAQUINA")]
        public char? HoraMaquina { get; set; }

        /// <summary>
        /// [Required] on a non-nullable char is met by the default '\0'.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("MOTIVO_PARADA")]
        public int? MotivoParada { get; set; }
    }

}
