/*
 * Returns the billing list with the period as non-nullable dates, unlike the optional bounds in
 * the request.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class FaturamentoClienteResponse
    {
        public List<FaturamentoClienteModel> ListaFaturamento { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
