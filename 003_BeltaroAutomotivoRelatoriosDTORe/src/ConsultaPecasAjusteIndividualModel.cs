/*
 * Inherits every item field of FatMovimentoItemModel and adds two optional strings.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class ConsultaPecasAjusteIndividualModel : FatMovimentoItemModel
{
    public string? ItemEstoquePub { get; set; }
    public string? DesItemEstoque { get; set; }
}
