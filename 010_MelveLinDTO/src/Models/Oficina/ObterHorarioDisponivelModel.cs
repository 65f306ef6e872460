/*
 * Query for a consultant's available times on one Data within an Empresa/Revenda.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterHorarioDisponivelModel
    {
        /// <summary>
        /// The message appears only if Required fails. An omitted non-nullable int binds as 0 and
        /// passes.
        /// </summary>
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Informe o campo Consultor")]
        public int Consultor { get; set; }

        [Required(ErrorMessage = "Informe o campo Data")]
        public DateTime Data { get; set; }
    }
}
