/*
 * Pairs a calculation-date option's description with its integer code.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class DataCalculo
{
    public string DescricaoDataCalculo { get; set; }
    public int CodigoDataCalculo { get; set; }
}
