/*
 * Carries a vehicle's Chassi and Placa with its last KmAtual and the date that value was updated;
 * mileage, date and TipoPeriodico may each be null.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class AbreKMOficinaResult
    {
        public string Chassi { get; set; }
        public long? KmAtual { get; set; }
        public DateTime? DtaAtualizacaoKm { get; set; }
        public char? TipoPeriodico { get; set; }
        public string Placa { get; set; }
    }
}
