/*
 * Wraps one boolean, Funcao152; the empty constructor leaves it false.
 */
namespace MelveLin.DTO.Models.CRM;

public class FuncoesAgendaFAAResult
{
    public FuncoesAgendaFAAResult()
    {
    }

    public bool Funcao152 { get; set; }
}
