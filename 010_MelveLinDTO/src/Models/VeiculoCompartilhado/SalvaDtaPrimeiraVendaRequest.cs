/*
 * Pairs a Chassi with a non-nullable DtaPrimeiraVenda, which holds DateTime.MinValue if it is
 * never set.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SalvaDtaPrimeiraVendaRequest
    {
        public string Chassi { get; set; }
        public DateTime DtaPrimeiraVenda { get; set; }
    }
}
