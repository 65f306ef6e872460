/*
 * Pairs the new values of a consent row with the keys of the row to update.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdEstruturaUpdateModel
{
    public FatClienteLgpdModel NovosDadosRegistro { get; set; }
    public FatClienteLgpdBaseModel IdentificadorRegistro { get; set; }
}
