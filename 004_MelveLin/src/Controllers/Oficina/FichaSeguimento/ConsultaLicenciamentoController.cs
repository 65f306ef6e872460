/*
 * Answers two licensing-lookup requests under Oficina/FichaSeguimento/ConsultaLicenciamento by
 * delegating to a module built from the injected database context. The actions catch nothing;
 * exceptions are left to the DefaultExceptionHandler filter applied to the class. Pesquisar treats
 * an empty search as a failure and throws a BeltaroException carrying 412.
 */
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaLicenciamento;
using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo.FichaSeguimento;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.FichaSeguimento
{
    [Route("Oficina/FichaSeguimento/ConsultaLicenciamento")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class ConsultaLicenciamentoController : ControllerBase
    {
        private readonly ConsultaLicenciamentoModulo _consultaLicenciamentoModulo;

        public ConsultaLicenciamentoController(IMelveLinDbContext dbContext)
        {
            // The module gets the context supplied by dependency injection when the controller is
            // created, so both actions query through that same context.
            _consultaLicenciamentoModulo = new ConsultaLicenciamentoModulo(dbContext);
        }

        [HttpGet("SelRegistroSituacaoVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSituacao([FromQuery] RequestSelRegistroModel model)
        {
            // Only Empresa is taken from the query model; the empty string and true are fixed
            // arguments for every call.
            return Ok(_consultaLicenciamentoModulo.SelRegistroSituacaoVeiculo(model.Empresa, "", true));
        }

        [HttpPost("Pesquisar")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<ResponsePesquisaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IEnumerable<ResponsePesquisaModel>> Pesquisar([FromBody] RequestPesquisarModel model)
        {
            var retorno = _consultaLicenciamentoModulo.Pesquisar(model);

            // A non-empty result, as judged by IsAny, returns 200 with the items; otherwise
            // control falls through to the throw.
            if (retorno.IsAny())
            {
                return Ok(retorno);
            }

            // Thrown instead of returning an empty list, so a search with no matches reaches the
            // client through the exception filter with the 412 declared above.
            throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null ,412);
        }
    }
}
