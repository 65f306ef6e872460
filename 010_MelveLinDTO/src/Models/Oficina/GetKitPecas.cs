/*
 * Flat row describing one stock item within a parts kit, with its kit, company and item keys,
 * quantity, descriptive texts and current stock price.
 */
namespace MelveLin.DTO.Models.Oficina;
public class GetKitPecas
{
    public int Empresa { get; set; }
    public int ItemPublico { get; set; }
    public int PkKit { get; set; }
    public int PkEmpresa { get; set; }
    public long PkItemEstoque { get; set; }
    public double Quantidade { get; set; }

    public string DesItemEstoque { get; set; } = null!;

    public string ItemEdicao { get; set; } = null!;

    public string ItemEstoquePub { get; set; } = null!;

    public double PrecoEstoqueAtual { get; set; }
}
