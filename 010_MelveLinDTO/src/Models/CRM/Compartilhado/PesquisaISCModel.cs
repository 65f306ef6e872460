using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    /// <summary>
    /// A sales record whose latest "ISC" satisfaction-survey activity is pending: Tentativa
    /// counts the follow-ups logged against it and DtaEntrega is the date of the record's newest
    /// completed delivery ("ENT") activity, null when there is none.
    /// </summary>
    public class PesquisaISCModel
    {
        public long Ficha { get; set; }
        public long Contato { get; set; }
        public int Cliente { get; set; }
        public int Tentativa { get; set; }
        public string NomeCliente { get; set; }
        public DateTime? DtaEntrega { get; set; }
        public DateTime? DtaContatoAgendado { get; set; }
        public string DesModelo { get; set; }
        public long Atividade { get; set; }
    }
}
