/*
 * Declares no members; an instance carries nothing but its type.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class AtendimentoOficinaResponderQuestionarioRequest
    {
    }
}
