/*
 * Maps a CDT table row. Each property's Column attribute names its column, and Range limits cap
 * numeric fields by digit count.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCdtTabela
    {
        /// <summary>
        /// Range caps Empresa at six digits: 999999 passes and 1000000 fails with the message
        /// shown.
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

        /// <summary>
        /// Together with Empresa, Revenda, Mecanico and Sequencia, this start date forms the key
        /// used by OfiCdtModel.
        /// </summary>
        [Required]
        [Column("DTA_INICIO")]
        public DateTime DtaInicio { get; set; }

        /// <summary>
        /// Sequencia is limited to 0–99.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        /// <summary>
        /// OS and entry numbers are nullable, so a row can exist without a linked OS.
        /// </summary>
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

        [MaxLength(6)]
        [Column("TIPO_SERVICO")]
        public string TipoServico { get; set; }

        [Column("EXECUTADO_SECAO")]
        public int? ExecutadoSecao { get; set; }

        /// <summary>
        /// The hour values are doubles and may be null when not recorded.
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
        /// Situacao is a non-nullable char, so an unset value is '\0', which Required does not
        /// reject for a value type.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("MOTIVO_PARADA")]
        public int? MotivoParada { get; set; }
    }

    /// <summary>
    /// Adds the OS mechanic to a CDT row; null when no OS mechanic is joined in.
    /// </summary>
    public class OfiCdtTabelaOfiServicoOs : OfiCdtTabela
    {
        public int? MecanicoOs { get; set; }
    }
}
