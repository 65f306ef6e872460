/*
 * Pairs a print flag with a confirmation-dialog model to show.
 */
using MelveLin.ExceptionManager;

namespace MelveLin.DTO.Models.CRM;

public class VerificaContatosDiaModel
{
    public bool Imprimir { get; set; }
    public BeltaroDialogConfirmationModel Mensagem { get; set; }
}
