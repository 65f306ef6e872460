/*
 * Carries screen-start values: a seller-button flag, a scheduling message and VendedorUsuario.
 */
namespace MelveLin.DTO.Models.CRM;

public class InicializaTelaAgendaPeriodoTrocaModel
{
    public bool LiberaBotaoVendedor { get; set; }
    public string MensagemAgendamento { get; set; }
    public int VendedorUsuario { get; set; }
}
