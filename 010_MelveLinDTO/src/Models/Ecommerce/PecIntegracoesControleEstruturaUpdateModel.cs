/*
 * Bundles new control values with a base model holding the key of the record to change; both start
 * null until assigned.
 */
namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesControleEstruturaUpdateModel
{
    public PecIntegracoesControleModel NovosDadosRegistro { get; set; } = default!;
    public PecIntegracoesControleBaseModel IdentificadorRegistro { get; set; } = default!;
}
