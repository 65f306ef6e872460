/*
 * Describes an event record keyed by IdCancelaDd, with the subclass holding its data. Annotations
 * bound numbers by digit count and strings by length.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelamentoDdBaseModel
    {
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter um máximo de 9 digitos")]
        [Column("ID_Cancela_DD")]
        public int IdCancelaDd { get; set; }
    }

    public class ScaCancelamentoDdModel : ScaCancelamentoDdBaseModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter um máximo de 5 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter um máximo de 5 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Range lets null through, so Contato and NrOs are optional, but a value such as
        /// 1000000000 fails the 9-digit check.
        /// </summary>
        [Range(0, 999999999, ErrorMessage = "Campo pode ter um máximo de 9 digitos")]
        [Column("CONTATO")]
        public int? Contato { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter um máximo de 5 digitos")]
        [Column("NR_OS")]
        public int? NrOs { get; set; }

        /// <summary>
        /// MaxLength also lets null pass, while a 37-character string fails.
        /// </summary>
        [MaxLength(36)]
        [Column("WORKORDER_OLD")]
        public string? WorkorderOld { get; set; }

        [MaxLength(36)]
        [Column("WORKORDER_NEW")]
        public string? WorkorderNew { get; set; }

        /// <summary>
        /// Only uppercase 'O' or 'A' match, because the pattern must cover the whole value.
        /// </summary>
        [Required]
        [RegularExpression("[OA]", ErrorMessage = "O -> OS, A -> Agendamento")]
        [Column("ORIGEM")]
        public char Origem { get; set; }

        [Required]
        [Column("DTA_EVENTO")]
        public DateTime DtaEvento { get; set; }
    }
}
