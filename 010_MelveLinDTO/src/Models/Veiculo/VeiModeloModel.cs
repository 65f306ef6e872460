/*
 * Minimal model record of code, description and public price, where the price is a non-nullable
 * double that defaults to 0.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiModeloModel
{
  public string modelo { get; set; }  
  public string desModelo { get; set; }
  public double precoPublico { get; set; }
  
}
