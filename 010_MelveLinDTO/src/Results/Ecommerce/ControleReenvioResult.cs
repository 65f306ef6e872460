/*
 * Pairs a control id with the id of the entity to resend.
 */
namespace MelveLin.DTO.Results.Ecommerce;

public class ControleReenvioResult
{
    public int IdIntControle { get; set; }
    public string IdEntidade { get; set; }
}
