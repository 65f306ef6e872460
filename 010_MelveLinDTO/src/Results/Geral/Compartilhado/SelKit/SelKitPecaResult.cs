/*
 * Describes one kit part with its prices and brand, and derives a total from them.
 */
namespace MelveLin.DTO.Results.Geral.Compartilhado.SelKit;

public class SelKitPecaResult
{
public int ItemEstoque { get; set; }

public string? ItemEstoquePub { get; set; }

    public string DesItemEstoque { get; set; }

public decimal Quantidade { get; set; }

public int Kit { get; set; }

public decimal ValUnitario { get; set; }

public decimal PrecoPublicoAtual { get; set; }

public string? Marca { get; set; }

public string? NomeMarca { get; set; }

    /// <summary>
    /// Returns unit value times quantity only when both are positive, and 0 otherwise. For example,
    /// 12.50 × 3 gives 37.50, while a quantity of 0 or -2 gives 0.
    /// </summary>
    public decimal ValorTotal
    {
        get
        {
            return ValUnitario > 0 && Quantidade > 0 ? ValUnitario * Quantidade : 0;
        }
    }
}
