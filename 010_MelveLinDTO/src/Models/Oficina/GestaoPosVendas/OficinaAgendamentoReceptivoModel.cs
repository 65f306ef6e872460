/*
 * An internal class with no members, visible only inside its own assembly.
 */
namespace MelveLin.DTO.Models.Oficina.GestaoPosVendas;
internal class OficinaAgendamentoReceptivoModel
{
}
