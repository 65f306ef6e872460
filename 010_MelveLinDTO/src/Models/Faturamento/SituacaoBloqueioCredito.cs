/*
 * Holds a nullable Valor string beside its nullable Descricao text.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class SituacaoBloqueioCredito
{
    public string? Valor { get; set; }
    public string? Descricao { get; set; }
}
