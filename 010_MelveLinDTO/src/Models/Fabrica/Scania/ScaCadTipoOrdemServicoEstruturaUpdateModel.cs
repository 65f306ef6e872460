/*
 * Pairs a record's new values with the key that locates it; the two match the parameters of
 * ScaCadTipoOrdemServicoUpdateModel's constructor.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadTipoOrdemServicoEstruturaUpdateModel
    {
        public ScaCadTipoOrdemServicoModel NovosDadosRegistro { get; set; }

        public ScaCadTipoOrdemServicoBaseModel IdentificadorRegistro { get; set; }
    }
}
