using System;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Data for an appointment mail; Empresa and Revenda pick the dealer.
    /// </summary>
    public class EnviaEmailRennotiaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeCliente { get; set; }
        public string DesModelo { get; set; }
        public string Placa { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        /// <summary>
        /// A full date and time; MontaHtmlRennotiaRequest holds date and hour as separate strings.
        /// </summary>
        public DateTime  DataAgendamento { get; set; }
    }
}
