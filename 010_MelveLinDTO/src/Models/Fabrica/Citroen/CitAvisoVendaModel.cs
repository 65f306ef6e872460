/*
 * Holds one record with an Empresa number, a Veiculo string, status and send-type strings, a
 * non-nullable generation timestamp and two extended-warranty strings, with no validation
 * attributes.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Citroen
{
    public class CitAvisoVendaModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public string Situacao { get; set; }
        public string TipoEnvio { get; set; }
        public DateTime DtaGeracao { get; set; }
        public string GarantiaEstendida { get; set; }
        public string NroGarantiaEstendida { get; set; }
    }
}
