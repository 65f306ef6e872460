/*
 * Reservation request built on EnvioAnaliseRequestModel, so it carries the analysis keys and Valor
 * plus a nested ReservaVeiculoModel holding an end date and a note.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReservarVeiculoRequestModel : EnvioAnaliseRequestModel
    {
        public ReservaVeiculoModel ReservaVeiculo { get; set; }
        public string PerguntaReservarVeiculo { get; set; } = "";
    }

    public class ReservaVeiculoModel
    {
        public DateTime DtaFimReserva { get; set; }
        public string ObservacaoReserva { get; set; }
    }
}
