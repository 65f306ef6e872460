/*
 * Holds the overdue-delivery appointment count, a manager flag and a message.
 */
namespace MelveLin.DTO.Results.CRM.Compartilhado;

public class AgendasEntregaEmAtrasoResult
{
    public int QtdAgendasEmAtraso { get; set; }
    public bool UsuarioGerente { get; set; }
    public string Mensagem { get; set; }
}
