/*
 * Describes one call-record row. It holds Empresa and Revenda, identifiers, the extension, a
 * linked contact and client, device fields, a release cause, a recording flag and file, start and
 * end times, and a duration, with range and length checks.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorLigacoesDigitroResult
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Identificador is an int and Id is a separate string of up to 100 characters, so both are
        /// kept.
        /// </summary>
        public int Identificador { get; set; }

        [MaxLength(100)]
        public string Id { get; set; }

        public char? EntSai { get; set; }

        [MaxLength(70)]
        public string Nome { get; set; }

        /// <summary>
        /// Ramal must be 0 through 9999; 10000 fails with the four-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int Ramal { get; set; }

        public long? Contato { get; set; }

        [MaxLength(100)]
        public string DispositivoAssociado { get; set; }

        [MaxLength(100)]
        public string DispositivoOnhook { get; set; }

        public int? Cliente { get; set; }

        public int? CentralTelefonica { get; set; }

        [Required]
        [MaxLength(19)]
        public string CausaLiberacao { get; set; }

        [Required]
        public char Gravacao { get; set; }

        [MaxLength(100)]
        public string DispositivoAcao { get; set; }

        [MaxLength(4)]
        public string FalhasXml { get; set; }

        public DateTime DtaHoraInicial { get; set; }

        public DateTime DtaHoraFinal { get; set; }

        /// <summary>
        /// Duracao is a separate nullable double, and nothing here derives it from DtaHoraInicial
        /// and DtaHoraFinal.
        /// </summary>
        public double? Duracao { get; set; }

        [MaxLength(150)]
        public string ArquivoGravacao { get; set; }
    }
}
