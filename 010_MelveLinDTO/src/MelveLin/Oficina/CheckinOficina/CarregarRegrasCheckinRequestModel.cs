/*
 * Request for the check-in rules that apply to one vehicle, identified by a Chassi of at most 17
 * characters and a current mileage from 0 to 99999999, within an Empresa and Revenda.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina;

public class CarregarRegrasCheckinRequestModel
{
    [Required]
    [Range(0, 999999)]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99)]
    public int Revenda { get; set; }

    [Required]
    [MaxLength(4)]
    public string Bandeira { get; set; }

    [Required]
    [MaxLength(17)]
    public string Chassi { get; set; }

    [Required]
    [Range(0, 99999999)]
    public int KmAtual { get; set; }
}
