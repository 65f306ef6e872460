/*
 * Describes one cost line; every value, including amounts and percentage, is a string.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class CustoResponse
{
    public string DescricaoCusto { get; set; }
    public string TipoCusto { get; set; }
    public string ValorPresente { get; set; }
    public string SinalCusto { get; set; }
    public string Percentual { get; set; }
    public string ValorHistorico { get; set; }
}
