/*
 * Bundles new canonical values with a base model holding the key of the record to change; both
 * start null until assigned.
 */
namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesCanonicalEstruturaUpdateModel
{
    public PecIntegracoesCanonicalModel NovosDadosRegistro { get; set; } = default!;
    public PecIntegracoesCanonicalBaseModel IdentificadorRegistro { get; set; } = default!;
}
