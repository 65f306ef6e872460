/*
 * Carries a relation between stock items in an Empresa: the ItemEstoque, ItemEstoqueReferenciado
 * and ItemEstoqueAlternativo ids plus the public code, description, price, Marca and usage text,
 * all without validation attributes.
 */
namespace MelveLin.DTO.Requests.Pecas;

public class PecItemEstoqueRelacaoRequest
{
    public int Empresa { get; set; }
    public int ItemPublico { get; set; }
    public int ItemEstoque { get; set; }
    public int ItemEstoqueReferenciado { get; set; }
    public int ItemEstoqueAlternativo { get; set; }
    public string? ItemEdicao { get; set; }
    public string? ItemEstoquePub { get; set; }
    public string? DesItemEstoque { get; set; }
    public decimal PrecoPublicoAtual { get; set; }
    public string? Marca { get; set; }
    public string? UtilizacaoItem { get; set; }
}
