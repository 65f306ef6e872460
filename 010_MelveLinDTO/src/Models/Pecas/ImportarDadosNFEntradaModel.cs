/*
 * Adds a selected-items string to DadosNFEntradaModel and inherits all of its validation
 * attributes.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ImportarDadosNFEntradaModel : DadosNFEntradaModel
{
    public string SelecionadosSelMovimentaItem { get; set; }
}
