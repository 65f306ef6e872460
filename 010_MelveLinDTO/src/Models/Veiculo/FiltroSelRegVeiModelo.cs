/*
 * Carries a company value and a selection as plain strings for filtering, with no validation
 * attributes.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class FiltroSelRegVeiModelo
{
  public string Empresa { get; set; }
  public string Selecionados { get; set; }
  
}
