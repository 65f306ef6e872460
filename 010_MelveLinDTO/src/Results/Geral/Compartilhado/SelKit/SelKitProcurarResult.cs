/*
 * Describes one kit found by a search, with its vehicle model, price, optional contract and engine
 * data, and three optional percentages.
 */
namespace MelveLin.DTO.Results.Geral.Compartilhado.SelKit;

public class SelKitProcurarResult
{
public int Kit { get; set; }

public string ModeloVeiculo { get; set; }

public string KitFabrica { get; set; }

public string DesKit { get; set; }

public decimal PrecoKit { get; set; }

public char CalculaPreco { get; set; }

public long? Contrato { get; set; }

public string? DescricaoContrato { get; set; }

public string? TipoContrato { get; set; }

public string? Acabamento { get; set; }

public string? Motor1 { get; set; }

public string? Motor2 { get; set; }

public string? Motor3 { get; set; }

public string? Motor4 { get; set; }

/// <summary>
/// The three Per*Mo percentages are nullable, so a missing one stays null. PrecoSub below is
/// non-nullable and reads 0 when unset.
/// </summary>
public decimal? PerMontadoraMo { get; set; }

public decimal? PerRedeMo { get; set; }

    public decimal? PerCliFinalMo { get; set; }

    public decimal PrecoSub { get; set; }
}
