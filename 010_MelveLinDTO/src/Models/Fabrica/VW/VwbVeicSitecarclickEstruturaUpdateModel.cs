/*
 * Pairs the new field values with a VwbVeicSitecarclickBaseModel that identifies the row; both are
 * null until set.
 */
namespace MelveLin.DTO.Models.Fabrica.VW;

public class VwbVeicSitecarclickEstruturaUpdateModel
{
    public ObservacaoCarClickModel NovosDadosRegistro { get; set; }
    public VwbVeicSitecarclickBaseModel IdentificadorRegistro { get; set; }
}
