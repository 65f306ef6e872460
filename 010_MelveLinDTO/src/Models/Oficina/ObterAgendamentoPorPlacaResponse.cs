/*
 * Result of looking up a scheduling by plate: location keys, date, plate, consultant name and an
 * optional client code.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterAgendamentoPorPlacaResponse
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public DateTime DataAgendamento { get; set; }

        public string Placa { get; set; }

        public string NomeConsultor { get; set; }

        public int? Cliente { get; set; }
    }
}
