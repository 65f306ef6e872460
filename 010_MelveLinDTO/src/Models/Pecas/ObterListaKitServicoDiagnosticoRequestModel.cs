/*
 * Input for listing a kit's diagnostic services: a company code of up to six digits and a kit code
 * of up to five, both starting at 0.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class ObterListaKitServicoDiagnosticoRequestModel
{
    [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("KIT")]
    public int Kit { get; set; }
}
