/*
 * Drives the Renew vehicle integration for one empresa/revenda pair. The two POST actions build
 * the module with the pair and turn its boolean result into either a 200 message or a 412
 * BeltaroException; both messages send the user to the web log screen for details. The GET and PUT
 * actions use the parameterless constructor instead: the GET passes the pair on each call, and the
 * PUT sends a list of vehicle records to update.
 */
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Renault;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace MelveLin.Controllers.Fabrica.Renault;

[Route("Fabrica/Renault/Renew")]
[ApiController]
public class RenIntegracaoRenewController : MelveLinControllerBase<RenIntegracaoRenewController>
{
    /// <param name="Empresa"></param>
    /// <param name="Revenda"></param>
    [AcceptVerbs("POST")]
    [Route("IntegrarVeiculos/{Empresa}/{Revenda}")]
    [ProducesResponseType(200, Type = typeof(object))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<object> IntegrarVeiculosRenew(int Empresa, int Revenda)
    {
        // A true result gives a 200 text message. A false result falls through to the throw below,
        // which reports status 412 instead of returning a value.
        if (new RenIntegracaoRenewApplicationModulo(Empresa, Revenda).TransmitirVeiculosRenew(true))
            return Ok("Transmitido Com Sucesso - Consulte os detalhes em: MelveLin Web > Configuração > Consulta Log Web!");

        throw new BeltaroException("Houve falhas, verificar os detalhes em: MelveLin Web > Configuração > Consulta Log Web!", null, 412, "");
    }

    /// <param name="Empresa"></param>
    /// <param name="Revenda"></param>
    [AcceptVerbs("POST")]
    [Route("ExcluirVeiculosDoPortal/{Empresa}/{Revenda}")]
    [ProducesResponseType(200, Type = typeof(object))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<object> ExcluirVeiculosDoPortalRenew(int Empresa, int Revenda)
    {
        // A false return leads to a single 412 message whose text covers both "no vehicles to
        // remove" and "a failure", so callers cannot tell the two apart from the response.
        if (new RenIntegracaoRenewApplicationModulo(Empresa, Revenda).LimparVeiculosIndisponiveis(false, true))
            return Ok("Limpeza de veiculos no portal realizada - Consulte os detalhes em: MelveLin Web > Configuração > Consulta Log Web!");

        throw new BeltaroException("Não foi encontrado veículos para remover, ou houve uma falha, verificar os detalhes em: MelveLin Web > Configuração > Consulta Log Web!", null, 412, "");
    }

    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="tipoVeiculo"></param>
    [HttpGetBeltaro("ConsultaVeiculosPortal/{empresa}/{revenda}")]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<IEnumerable<VeiIntegracaoVeiculosConsultaDadosModel>> ConsultaDadosIntegracaoVeiculos(int empresa, int revenda, [FromQuery] string tipoVeiculo)
    {
        // empresa and revenda come from the route, while tipoVeiculo comes from the query string
        // and is passed to the module unchanged.
        return Ok(new RenIntegracaoRenewApplicationModulo().ConsultaDadosIntegracaoVeiculos(empresa, revenda, tipoVeiculo));
    }

    /// <param name="veiVeiculoIntegracao"></param>
    [HttpPutBeltaro("AtualizaVeiculosPortal")]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> IntegracaoVeiculosConsultaDados(List<VeiVeiculoIntegracaoModel> veiVeiculoIntegracao)
    {
        // The module's result, if any, is ignored. The action answers true whenever the call
        // returns without throwing.
        new RenIntegracaoRenewApplicationModulo().IntegracaoVeiculosConsultaDados(veiVeiculoIntegracao);
        return Ok(true);
    }
}
