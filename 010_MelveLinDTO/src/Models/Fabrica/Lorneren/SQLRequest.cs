/*
 * Describes one event row for a company and dealership: id, type and subtype, inclusion and send
 * dates, seller, reception hours, contact, status, protocol, return code and message.
 * LornerenRequest builds on it.
 */
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class SQLRequest : AuxEmpresaRevenda
    {
        public int IdEvento { get; set; }

        public string TipoEvento { get; set; }

        public char SubtipoEvento { get; set; }

        public DateTime DataInclusao { get; set; }

        public string Vendedor { get; set; }

        public int HorarioRecepcao { get; set; }

        public long Contato { get; set; }

        /// <summary>
        /// Both dates are non-nullable and hold DateTime.MinValue until assigned.
        /// </summary>
        public DateTime DataEnvio { get; set; }

        public string StatusEvento { get; set; }

        public string Protocolo { get; set; }

        public string CodRetorno { get; set; }

        public string Mensagem { get; set; }


    }
}
