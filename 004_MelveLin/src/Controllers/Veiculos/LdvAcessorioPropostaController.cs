/*
 * Manages accessories on vehicle sale proposals: creating an accessory attendance, removing every
 * accessory of a proposal, and listing accessory records for selection. No action catches
 * exceptions. The DefaultExceptionHandler filter on the class turns failures into responses. Each
 * call builds its own module object, so no module state carries over between requests.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.Application.Veiculos.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Filters;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/LDVAcessorioProposta")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class LdvAcessorioPropostaController : ControllerBase
    {
        private const string rota = "Veiculos/LDVAcessorioProposta";

        [AcceptVerbs("POST")]
        [Route("CriaAtendimentoAcessorio")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaAtendimentoAcessorio(CriaAtendimentoAcessorioModel dados)
        {
            // The module is built per call with its fully qualified name, which keeps it apart
            // from the imported MelveLin.Veiculo.Modulo namespace.
            var _LdvAcessorioPropostaModulo = new MelveLin.Application.Veiculos.Modulo.LdvAcessorioPropostaModulo();
            return Ok(_LdvAcessorioPropostaModulo.CriaAtendimentoAcessorio(dados));
        }

        [AcceptVerbs("DELETE")]
        [Route("CancelaAtendimentoAcessorio/{Empresa}/{Revenda}/{Proposta}")]
        [ProducesResponseType(200, Type = typeof(void))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelaAtendimento(int Empresa, int Revenda, int Proposta)
        {
            // Cancelling removes all accessories of the proposal identified by the three route
            // values and returns only an empty 200.
            var _LdvAcessorioPropostaModulo = new MelveLin.Application.Veiculos.Modulo.LdvAcessorioPropostaModulo();
            _LdvAcessorioPropostaModulo.ExcluirTodosAcessorios(Empresa, Revenda, Proposta);

            return Ok();
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroAcessorio")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ListaRegistrosVeiAcessorio(LDVAcessorioPropostaModel pFiltro)
        {
            var _VeiAcessorioModulo = new VeiAcessorioModulo();
            SelRegistro result = _VeiAcessorioModulo.SelRegistroAcessorio(pFiltro);
            // execute is called on the returned object before it is sent, so the response carries
            // whatever state that call leaves. A null result would throw here and reach the
            // exception filter.
            result.execute();

            return Ok(result);
        }

    }
}
