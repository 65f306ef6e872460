/*
 * Pairs the new values of an operation location with the key of the row being changed, so the key
 * itself can be edited.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaLocalOperacaoCwsEstruturaUpdateModel
    {
        public ScaLocalOperacaoCwsModel NovosDadosRegistro { get; set; }
        public ScaLocalOperacaoCwsBaseModel IdentificadorRegistro { get; set; }
    }
}
