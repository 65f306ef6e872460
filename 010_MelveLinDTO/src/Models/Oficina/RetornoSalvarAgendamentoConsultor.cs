/*
 * Result of saving a consultant scheduling: the Contato number and an email string.
 */
namespace MelveLin.DTO.Models.Oficina;

public class RetornoSalvarAgendamentoConsultor
{
    public long Contato { get; set; }

    public string Email { get; set; }
}
