/*
 * Pairs a check-in's keys with a list of order numbers; Column attributes name each key's database
 * column for mappers that read them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizaCheckinRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The 10-digit bound is too large for int, so the double overload of Range is used;
        /// 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo 10 digitos")]
        [Column("NRO_CHECKIN")]
        public long NroCheckin { get; set; }

        [Required]
        public List<int> NrosOS { get; set; }
    }
}
