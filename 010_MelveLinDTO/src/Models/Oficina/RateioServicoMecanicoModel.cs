/*
 * One mechanic's share of a service apportionment: mechanic number up to seven digits, percentage,
 * and a display name without validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class RateioServicoMecanicoModel
{
    [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos"), Column("MECANICO")]
    public int Mecanico { get; set; }

    [Required, Column("PERCENTUAL")]
    public double Percentual { get; set; }

    public string Nome { get; set; }
}
