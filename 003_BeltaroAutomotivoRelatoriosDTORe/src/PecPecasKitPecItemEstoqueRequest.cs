/*
 * Plain entry with no validation attributes. It ties ItemEstoque to Kit and Empresa and carries
 * quantity, unit value, three reference prices, PerDesconto, an optional Coeficiente and two
 * optional strings.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class PecPecasKitPecItemEstoqueRequest
{
    public int Empresa { get; set; }
    public int Kit { get; set; }
    public int ItemEstoque { get; set; }
    public decimal Quantidade { get; set; }
    public decimal ValUnitario { get; set; }
    public string? ItemEstoquePub { get; set; }
    public string? DesItemEstoque { get; set; }
    public decimal PrecoPublicoAtual { get; set; }
    public decimal PrecoGarantia { get; set; }
    public decimal PrecoMarkup { get; set; }
    public decimal PerDesconto { get; set; }
    public double? Coeficiente { get; set; }
}
