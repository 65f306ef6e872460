/*
 * Advanced contact search result: a FiltroPerfil text plus the list of ContatosAvancado rows.
 */
using MelveLin.DTO.Models.CRM.Gestao;

namespace MelveLin.DTO.Models.CRM
{
    public class ProcurarContatoAvancadoResult
    {
        public string FiltroPerfil { get; set; }
        public List<ContatosAvancado> ListaContatos { get; set; }
    }
}
