/*
 * Pairs a vehicle value option code, held as text, with its description.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class ValoresVeiculos
{
    public string CodigoValVeiculoCR { get; set; }
    public string DescricaoValoresVeiculos { get; set; }
}
