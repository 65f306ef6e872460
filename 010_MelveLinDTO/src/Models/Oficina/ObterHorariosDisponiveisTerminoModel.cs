/*
 * Consultant availability query like ObterHorarioDisponivelModel, with a DataTermino bound added.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterHorariosDisponiveisTerminoModel
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Informe o campo Consultor")]
        public int Consultor { get; set; }

        [Required(ErrorMessage = "Informe o campo Data")]
        public DateTime Data { get; set; }

        /// <summary>
        /// Required does not compare this value with Data. An omitted value binds as
        /// DateTime.MinValue and still passes.
        /// </summary>
        [Required(ErrorMessage = "Informe o campo DataTermino")]
        public DateTime DataTermino { get; set; }
    }
}
