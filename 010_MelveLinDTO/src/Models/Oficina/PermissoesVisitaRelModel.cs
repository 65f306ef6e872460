/*
 * Enable flags for the visit-report screen's ficha, approve and email buttons, plus a flag for the
 * report email function.
 */
namespace MelveLin.DTO.Models.Oficina;

public class PermissoesVisitaRelModel
{
    public bool BtnFichaEnabled { get; set; }
    public bool FuncEnvRelVisitaEmail { get; set; }
    public bool BtnAprovarEnabled { get; set; }
    public bool BtnEnviaEmailRelEnabled { get; set; }
    public bool BtnEnviarEmailEnabled { get; set; }
}
