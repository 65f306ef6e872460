/*
 * Holds minimum, average and maximum prices at two scopes, Uf and Brasil, all as doubles.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class CotacaoResponse
{
    public double PrecoMinUf { get; set; }
    public double PrecoMedUf { get; set; }
    public double PrecoMaxUf { get; set; }
    public double PrecoMinBrasil { get; set; }
    public double PrecoMaxBrasil { get; set; }
    public double PrecoMedBrasil { get; set; }
}
