/*
 * Status envelope whose content is a list of vehicle process numbers.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaSiconNetProcessosVeiculoStatusOkResult : ScaIntegracaoSiconNetStatusOkResult<List<ScaSiconNetProcessosVeiculoResult>>
    {
    }
}
