/*
 * Carries Empresa, Revenda and string filters for Marca, Grupo, Categoria, the public item code
 * and Descricao; only NotaEntrada is declared nullable.
 */
namespace MelveLin.DTO.Requests.Pecas;

public class PecItemPoliticaRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string Marca { get; set; }
    public string Grupo { get; set; }
    public string Categoria { get; set; }
    public string ItemEstoquePublico { get; set; }
    public string Descricao { get; set; }
    public string? NotaEntrada { get; set; }
}
