/*
 * Extends VeiVeiculoBaseModel with four integer Tributa fields, each limited to 0 through 99999 so
 * no more than five digits fit.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class DadosTributacaoVeiculoModel : VeiVeiculoBaseModel
{
     /// <summary>
     /// A value such as 100000 or -1 fails Range and returns the five-digit message.
     /// </summary>
     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaVeiculo { get; set; }

     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaFrete { get; set; }

     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaSeguro { get; set; }

     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaOpcionais { get; set; }
}
