/*
 * Describes one row of a welcome-contact report: the empresa and revenda with their name, the
 * salesperson, client, model and ficha, and the scheduled contact, completed contact, invoice and
 * delivery dates.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class ContatosBoasVindasResult
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string NomeFantasia { get; set; }

        public string NomeVendedor { get; set; }

        public string NomeCliente { get; set; }

        public string DesModelo { get; set; }

        public long Ficha { get; set; }

        public DateTime? DtaContatoAgendado { get; set; }

        public DateTime? DtaContatoRealizado { get; set; }

        public DateTime? DtaNota { get; set; }

        public DateTime? DtaEntrega { get; set; }

        /// <summary>
        /// ContatoRealizado and FollowUpCancelado are strings, not booleans, so they hold whatever
        /// text the source supplies.
        /// </summary>
        public string ContatoRealizado { get; set; }

        public string FollowUpCancelado { get; set; }
    }
}
