/*
 * One list item pairing a Usuario number with its DesbloquearAgenda flag, which is false when
 * omitted.
 */
namespace MelveLin.DTO.Requests.CRM
{
    public class UsuariosVendedoresParaDesbloqueioAgendaModel
    {
        public bool DesbloquearAgenda { get; set; }
        public int Usuario { get; set; }
    }
}
