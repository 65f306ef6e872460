/*
 * Carries one calendar date with a single-character type code. These are the same two fields as
 * GerCalendarioModel, without its Empresa and Revenda keys.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class DtaTipoCalendarioModel
    {
        [Required]
        public DateTime DtaCalendario { get; set; }

        [Required]
        public char TipoDaData { get; set; }
    }
}
