/*
 * Adds the outgoing and return transaction types to the operation-location key.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaLocalOperacaoCwsModel : ScaLocalOperacaoCwsBaseModel
    {
        public string TipoTransacaoEnvio { get; set; }
        public string TipoTransacaoRetorno { get; set; }
    }
}
