/*
 * Bundles the scheduled-contact list with a flag and a message about including a new contact, plus
 * the filter object.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorContatosAgendadosResult
    {
        public List<AgendaVendedorContatosAgendadosModel> Contatos { get; set; }
        public bool QuestionarIncluirNovoContato { get; set; }
        public string MsgIncluirNovoContato { get; set; }
        public AgendaVendedorContatosAgendadosPesquisaModel Filtro { get; set; }
    }
}
