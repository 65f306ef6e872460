/*
 * Adds Empresa and Revenda to whatever BuscaSelRegistro already carries.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class SelRegistroProcessoModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
