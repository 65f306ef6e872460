/*
 * Bundles a record's replacement values with a separate object that identifies which existing
 * record to change.
 */
namespace MelveLin.DTO.Models.Recapagem;

public class JunTipoTransacaoEstruturaUpdateModel
{
    public JunTipoTransacaoModel NovosDadosRegistro { get; set; }
    public JunTipoTransacaoBaseModel IdentificadorRegistro { get; set; }
}
