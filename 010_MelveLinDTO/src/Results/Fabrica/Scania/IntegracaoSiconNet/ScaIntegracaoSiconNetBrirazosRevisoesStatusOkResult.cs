/*
 * Status envelope whose content is a list of revision entries.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetBrirazosRevisoesStatusOkResult : ScaIntegracaoSiconNetStatusOkResult<List<ScaIntegracaoSiconNetBrirazosRevisoesResult>>
    {
    }
}
