/*
 * Identifies the company, branch, user and last menu called, used to set up the client history
 * screen.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ParametrosIncializaTelaConsultaHistoricoCliente
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int UltimoMenuChamado { get; set; }
    }
}
