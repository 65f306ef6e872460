/*
 * Reads uploaded bank-statement files for reconciliation, checks a bank's statement parameters,
 * and serves revenda lookups, bank lookups and a paged bank list. Each action hands its input to a
 * module object and returns that module's result as 200 OK. Only the statement read uses the
 * shared modulo field; the other actions create a new module object for each call. Every action
 * catches any exception, converts it through ExceptionManager.RetornaMensagemDeErro, and responds
 * with the status that produces, or 500 when it produces none.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using FinBancoModulo = MelveLin.Financeiro.Compartilhado.Modulo.FinBancoModulo;

namespace MelveLin.Controllers.Financeiro.CaixaBancos
{
    [Route(rota)]
    [ApiController]
    public partial class ConciliacaoExtratoBancarioController : Controller
    {
        /// <summary>
        /// The class-level [Route(rota)] puts this prefix before every action path, e.g. POST
        /// Financeiro/CaixaBancos/ConciliacaoExtratoBancario/LerArquivoDeExtratoBancario.
        /// </summary>
        private const string rota = "Financeiro/CaixaBancos/ConciliacaoExtratoBancario";
        /// <summary>
        /// Created along with the controller, and ASP.NET Core creates a controller for each
        /// request by default, so requests do not share this module.
        /// </summary>
        private readonly ConciliacaoExtratoBancarioModulo modulo = new();

        [AcceptVerbs("POST")]
        [Route("LerArquivoDeExtratoBancario")]
        [ProducesResponseType(200, Type = typeof(ConciliacaoExtratoBancarioUploadResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult LerArquivoDeExtratoBancario(ConciliacaoExtratoBancarioUploadRequest arquivo)
        {
            try
            {
                var resultado = modulo.LerArquivoDeExtratoBancario(arquivo);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the error mapper falls back to 500, which matches the
                // declared 500 response type; every action below ends the same way.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ValidarParametroBanco/{nroBanco}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ValidarParametroBanco(int nroBanco)
        {
            try
            {
                // nroBanco is bound from the route segment, and with [ApiController] a segment
                // that cannot parse as int gets an automatic 400 before this line runs.
                var resultado = new FinMntParametroExtratoModulo().ValidarParametroBanco(nroBanco);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);

            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObtemSelRegistroRevenda(GerRevendaModulo buscaSelRegistro)
        {

            try
            {
                // The posted object supplies Empresa and Revenda to the new module's constructor
                // and is then passed whole as the search argument; 11 and false are fixed
                // arguments.
                var resultado = new GerRevendaModulo(buscaSelRegistro.Empresa, buscaSelRegistro.Revenda).SelRegistroGerRevenda(buscaSelRegistro, 11, false);
                return Ok(resultado);

            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);

            }
        }

        [AcceptVerbs("GET")]
        [Route("SelRegistroBanco/{empresa}/{revenda}/{selecionados}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObtemSelRegistroBanco(int empresa, int revenda, string selecionados)
        {
            try
            {
                // selecionados arrives as one raw route string and is passed on without parsing,
                // so SelecionarBancosPorNro alone decides its format.
                var resultado = new FinBancoModulo().SelecionarBancosPorNro(empresa, revenda, selecionados);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);

            }
        }

        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<BancoPaginadoResultado>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterBancoPaginado")]
        public ActionResult<SQLPaginacaoResultado<BancoPaginadoResultado>> ObterBancoPaginado(SQLPaginacaoRequest<BancoPaginadoFiltro, BancoPaginadoDadosAdicionais> request)
        {
            try
            {                
                // The request's generic arguments fix the filter and additional-data shapes that
                // BancoPaginado receives, and its paged result is returned unchanged.
                return Ok(new FinBancoModulo().BancoPaginado(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        
    }
}
