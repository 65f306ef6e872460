/*
 * Bundles a new set of record values with a base model holding the key of the record to change;
 * both start null until assigned.
 */
namespace MelveLin.DTO.Models.Ecommerce;

public class PecIntegracoesApplicationIdEstruturaUpdateModel
{
    public PecIntegracoesApplicationIdModel NovosDadosRegistro { get; set; } = default!;
    public PecIntegracoesApplicationIdBaseModel IdentificadorRegistro { get; set; } = default!;
}
