/*
 * Request to add a time block for a mechanic on a contact. It gives the final scheduled time, an
 * additional duration and the logged-in user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class IncluirBloqueioTempoModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Contato { get; set; }

        [Required]
        public int Mecanico { get; set; }

        [Required]
        public DateTime DtaAgendamentoFinal { get; set; }

        /// <summary>
        /// This is a plain int with no range attribute, so negative values also pass validation.
        /// </summary>
        [Required]
        public int TempoAdicional { get; set; }

        [Required]
        public int UsuarioLogado { get; set; }
    }
}
