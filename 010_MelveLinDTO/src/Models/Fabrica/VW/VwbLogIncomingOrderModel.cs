/*
 * Log entry for one order exchange: Sequencia, Empresa, Revenda and Proposta always hold a value,
 * while send date, type, status, return code and message, both XML payloads, Chassi and
 * IncomingOrder may be null.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbLogIncomingOrderModel
    {
        public long Sequencia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public DateTime? DtaEnvio { get; set; }
        public string? Tipo { get; set; }
        public string? Status { get; set; }
        public int? CodigoRetorno { get; set; }
        public string? MensagemRetorno { get; set; }
        public string? XmlEnvio { get; set; }
        public string? XmlRetorno { get; set; }
        public string? Chassi { get; set; }
        public int? IncomingOrder { get; set; }
    }
}
