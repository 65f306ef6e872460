/*
 * Groups the parameters for a seller swap: company, dealership, user, a source seller
 * (VendedorDe), a target seller (VendedorPara) and an optional target department, with
 * DataAnnotations limits on the first two.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
  public class VeiParametrosTrocaVendedorModel
  {
    /// <summary>
    /// Required on a non-nullable int never fails, because a missing value binds as 0, so only the
    /// Range check limits Empresa.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    [Required]
    public int Usuario { get; set; }

    [Required]
    public int VendedorDe { get; set; }

    [Required]
    public int VendedorPara { get; set; }

    /// <summary>
    /// The only optional member here; null means no target department was given.
    /// </summary>
    public int? DepartamentoPara { get; set; }

  }
}
