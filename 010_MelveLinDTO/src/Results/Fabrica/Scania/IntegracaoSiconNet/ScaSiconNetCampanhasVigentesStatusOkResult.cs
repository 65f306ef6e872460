/*
 * Status envelope whose content is the list of current campaigns.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaSiconNetCampanhasVigentesStatusOkResult : ScaIntegracaoSiconNetStatusOkResult<List<ScaSiconNetCampanhasVigentesResult>>
    {
    }
}
