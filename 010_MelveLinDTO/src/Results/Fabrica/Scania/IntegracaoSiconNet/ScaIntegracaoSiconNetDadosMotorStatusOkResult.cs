/*
 * Status envelope whose content is a single engine-data object.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetDadosMotorStatusOkResult : ScaIntegracaoSiconNetStatusOkResult<ScaIntegracaoSiconNetDadosMotorResult>
    {
    }
}
