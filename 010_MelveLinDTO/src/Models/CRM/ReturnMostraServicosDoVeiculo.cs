using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Services invoiced for the customer's vehicles: the total and the invoiced lines.
    /// </summary>
    public class ReturnMostraServicosDoVeiculo
    {
        public double TotalServicos { get; set; }
        public List<ServicoVeiculo> ServicosDoVeiculo { get; set; }
    }

    /// <summary>
    /// One invoiced service of a vehicle of the customer.
    /// </summary>
    public class ServicoVeiculo
    {
        public string Chassi { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public string Descricao { get; set; }
        public double? ValNotaFiscal { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? NroOS { get; set; }
    }
}
