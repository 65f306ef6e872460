/*
 * Holds the keys Empresa, Revenda and Proposta with a Tipo, a Status, a return code and message,
 * the Chassi, and the sent and returned XML text.
 */
using System;
using static System.Net.Mime.MediaTypeNames;

namespace MelveLin.DTO.Models.Veiculo.IncomingOrder
{
    public class CriarIncomingOrderModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int CodigoRetorno { get; set; }
        public string? Tipo { get; set; }
        public string? Status { get; set; }
        public string? MensagemRetorno { get; set; }
        public string? Chassi { get; set; }
        /// <summary>
        /// DtaEnvio is not nullable, so an unset instance reads DateTime.MinValue. IncomingOrder is
        /// a nullable int and stays null until assigned.
        /// </summary>
        public DateTime DtaEnvio { get; set; }
        public string? XmlEnvio { get; set; }
        public string? XmlRetorno { get; set; }
        public int? IncomingOrder { get; set; }


    }
}
