/*
 * Combines optional HoraIni, HoraFim and TempoEntrega integers with a list of per-user schedule
 * entries. AgendaUsuario is a public field and stays null until it is assigned.
 */
using MelveLin.DTO.Models.Veiculo;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AgendaEntregaModel
    {
        public int? HoraIni { get; set; }
        public int? HoraFim { get; set; }
        public int? TempoEntrega { get; set; }
        public List<VeiAgendaEntregaUsuarioModel> AgendaUsuario;
    }
}
