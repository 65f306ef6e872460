/*
 * Pairs a company and location number with that location's description.
 */
namespace MelveLin.DTO.Models.Oficina;

public class GetLocalizacao
{
    public int Empresa { get; set; }
    public int Localizacao { get; set; }
    public string DesLocalizacao { get; set; } = null!;
}
