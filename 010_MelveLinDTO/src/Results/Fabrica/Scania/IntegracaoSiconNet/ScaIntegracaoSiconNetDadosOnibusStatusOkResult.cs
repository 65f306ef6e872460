/*
 * Bus-data envelope that reuses the general product-data type as its content.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetDadosOnibusStatusOkResult : ScaIntegracaoSiconNetStatusOkResult<ScaIntegracaoSiconNetDadosProdutoResult>
    {
    }
}
