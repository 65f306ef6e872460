/*
 * Request and response for checking whether an agenda is blocked: the request sends Empresa,
 * Revenda and Usuario, and the response returns one flag.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacAgendaBloqueioVendedorModel
    {
        
    }
    public class VerificarAgendaBloqueoVendedorModelRQ
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
    public class VerificarAgendaBloqueoVendedorModelRS
    {
        public bool AgendaBloqueada { get; set; }
    }
}
