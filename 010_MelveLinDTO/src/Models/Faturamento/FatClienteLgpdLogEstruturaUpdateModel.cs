/*
 * Pairs the new values of a log row with the four keys that identify the row to update.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdLogEstruturaUpdateModel
{
    public FatClienteLgpdLogModel NovosDadosRegistro { get; set; }
    public FatClienteLgpdLogBaseModel IdentificadorRegistro { get; set; }
}
