/*
 * Pairs a numeric regional code with its description text.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class CodigoRegional
{
    public int Codigo { get; set; }
    public string DescricaoCodigoRegional { get; set; }
}
