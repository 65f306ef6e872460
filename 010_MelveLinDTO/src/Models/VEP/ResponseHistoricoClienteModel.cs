/*
 * Returns the client history entries together with the period as non-nullable start and end dates.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class ResponseHistoricoClienteModel
    {
        public List<HistoricoClienteModel> ListaHistoricoCliente { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
