/*
 * Batch request that sends one UsuarioLogado with a list of UsuariosVendedores, each entry
 * carrying its own DesbloquearAgenda flag.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.CRM
{
    public class DesbloquearAgendasJustificadasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioLogado { get; set; }
        public List<UsuariosVendedoresParaDesbloqueioAgendaModel> UsuariosVendedores { get; set; }
    }
}
