/*
 * Serves the third-party services report: default parameters, a consultant lookup, and the report
 * as a base64 file object or as a PDF. Every action uses one ToyRelatorioServicosTerceirosModulo
 * field. Failures go through ExceptionManager.RetornaMensagemDeErro, whose result supplies both
 * the HTTP status and the body, instead of the fixed 400 used by the sibling report controllers.
 * Each action has the same shape: one module call wrapped in try/catch, with the module's object
 * returned as the response body through Ok.
 */
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyRelatorioServicosTerceirosModel;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Controller responsável pelas ações do relatório Serviços Terceiros
    /// </summary>
    [ApiController]
    [Route("Fabrica/Selrozo/Relatorios/ToyRelatorioServicosTerceiros")]
    public class ToyRelatorioServicosTerceirosController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller instance, used by every action.
        /// </summary>
        readonly ToyRelatorioServicosTerceirosModulo toyRelatorioServicosTerceirosModulo = new ToyRelatorioServicosTerceirosModulo();

        /// <summary>
        /// Método responsável por retornar os parametros default do relatório
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterParametrosRelatorioServicosTerceiros")]
        [ProducesResponseType(200, Type = typeof(ToyRelatorioServicosTerceirosParametrosDefault))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyRelatorioServicosTerceirosParametrosDefault> ObterParametros()
        {
            try
            {
                // Returned unchanged; any exception raised while computing the defaults falls to
                // the error mapping below.
                return Ok(toyRelatorioServicosTerceirosModulo.ObterParametrosDefault());
            }
            catch (Exception ex)
            {
                // Converts the exception into an object carrying an optional status code and a
                // value, and both are used on the next line.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // StatusCode is nullable: a value such as 412 is sent as it is, and a null falls
                // back to 500, so an exception mapped without a status yields 500 with erro.Value
                // as the body.
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Método responsável por retonar o nome do consultor com base na sua senha de acesso
        /// </summary>
        /// <param name="usuarioVendedor"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionaVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaVendedor(FatVendedorSelRegistro usuarioVendedor)
        {
            try
            {
                // POST rather than GET because the lookup input arrives in the body as a
                // FatVendedorSelRegistro; the module's SelRegistro result is returned as it is.
                return Ok(toyRelatorioServicosTerceirosModulo.SelecionaConsultor(usuarioVendedor));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Método responsável por retornar o arquivo base64 de acordo com os filtros
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioServicosTerceirosBase64")]
        [ProducesResponseType(200, Type = typeof(ToyRelatorioServicosTerceirosArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyRelatorioServicosTerceirosArquivo> ObterRelatorioServicosTerceirosBase64(ToyRelatorioServicosTerceirosFiltros filtros)
        {
            try
            {
                // The report content is wrapped in the module's file object and returned as JSON;
                // no null check is made here.
                return Ok(toyRelatorioServicosTerceirosModulo.GeraRelatorioServicosTerceirosBase64(filtros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Método responsável por retornar o pdf de acordo com os filtros
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioServicosTerceirosPdf")]
        [ProducesResponseType(200, Type = typeof(ToyRelatorioServicosTerceirosArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyRelatorioServicosTerceirosArquivo> ObterRelatorioServicosTerceirosPdf(ToyRelatorioServicosTerceirosFiltros filtros)
        {
            try
            {
                // The PDF route also returns the module's ToyRelatorioServicosTerceirosArquivo
                // through Ok as JSON, not as a File stream, so clients read it the same way as the
                // base64 action's result.
                return Ok(toyRelatorioServicosTerceirosModulo.GeraRelatorioServicosTerceirosPDF(filtros));
            }
            catch (Exception ex)
            {
                // Same mapping as in the other actions: the status comes from the error object and
                // defaults to 500.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
