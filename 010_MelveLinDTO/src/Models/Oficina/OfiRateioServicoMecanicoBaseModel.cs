/*
 * Key of a mechanic-service apportionment record: a single Id mapped to column ID, limited to 0
 * through 9999999999, ten digits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRateioServicoMecanicoBaseModel
{
    [Required, Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos"), Column("ID")]
    public long Id { get; set; }
}
