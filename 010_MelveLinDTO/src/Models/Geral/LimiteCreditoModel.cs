/*
 * Holds a credit limit amount and a credit block value, both optional.
 */
namespace MelveLin.DTO.Models.Geral;

public class LimiteCreditoModel
{
    public decimal? LimiteCredito { get; set; }
    public string? BloqueioCredito { get; set; }
}
