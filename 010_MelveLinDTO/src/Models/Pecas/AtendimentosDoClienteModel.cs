/*
 * Returns a list of AtendimentosPecasModel entries together with an optional text Mensagem.
 */
namespace MelveLin.DTO.Models.Pecas;

public class AtendimentosDoClienteModel
{
    public List<AtendimentosPecasModel> ListaAtendimentos { get; set; }
    public string? Mensagem { get; set; }
}
