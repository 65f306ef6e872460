/*
 * Request whose five fields, including the DtaValidade date, are all marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class AlteraDataValidadeRequest
    {
        /// <summary>
        /// On non-nullable value types Required never fails, so an omitted value still arrives as 0
        /// or DateTime.MinValue.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public long Contato { get; set; }
        [Required]
        public DateTime DtaValidade { get; set; }
    }
}
