/*
 * Asks which services can be booked for one mechanic at one company and dealership on a given
 * date. TempoAgendamento is an int here, while the posting model uses decimal times.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class MntProgramacaoMecanicoSelecionarServicosModel
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Informe o campo Mecânico")]
        public int Mecanico { get; set; }

        [Required(ErrorMessage = "Informe o campo Data Agendada")]
        public DateTime DataAgendada { get; set; }
        public int TempoAgendamento {  get; set; }
    }
}
