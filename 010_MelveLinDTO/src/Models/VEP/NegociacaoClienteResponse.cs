/*
 * Returns the negotiation list along with the period as non-nullable start and end dates.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class NegociacaoClienteResponse
    {
        public List<NegociacaoClienteModel> ListaNegociacao { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
