/*
 * Returns the scheduling users together with a flag that says whether a user may be selected.
 * AgendaUsuarios is null until it is set.
 */
using MelveLin.DTO.Models.Faturamento;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AgendaUsuariosResponse
    {
        public bool PermiteSelecionarUsuario { set; get; }
        public List<FatVendedorUsuarioModel> AgendaUsuarios { set; get; } 
    }
}
