/*
 * Exposes seven GET lookups under Parcerias/Simova/Consulta, each taking Empresa, Revenda and one
 * key from the route. Every action creates its own SimovaConsultaModulo from Empresa and Revenda,
 * then calls ConsultaDadosSimova with a fixed SimovaEntidadeEnum member and the key. It logs the
 * request through CNPUtils.GravaLogRequest and returns the result with status 200. On any
 * exception, ExceptionManager.RetornaMensagemDeErro turns the error into the status code and body
 * that are sent back, after the URL and message are logged. No state is shared between requests or
 * actions.
 */
using System;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Parcerias
{
    /// <summary>
    /// With ApiController, a route value that cannot bind to an int parameter fails model
    /// validation, and the framework answers 400 before the action body runs.
    /// </summary>
    [Route("Parcerias/Simova/Consulta")]
    [ApiController]
    public class SimovaConsultaController : ControllerBase
    {
        /// <summary>
        /// Only 200 and 500 are declared here, but on failure the status comes from
        /// RetornaMensagemDeErro, so clients can receive other codes.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("Servico/{Empresa}/{Revenda}/{Servico}")]
        public ActionResult<RetornoRegistroSimovaBeltaroModel> ConsultaDadosServico(int Empresa, int Revenda, int Servico)
        {
            //incializa o request log caso tenha algo descondiderado
            RetornoRegistroSimovaBeltaroModel retorno = null;

            try
            {
                // Tracing a request: GET Parcerias/Simova/Consulta/Servico/1/2/345 calls new
                // SimovaConsultaModulo(1,
                // 2).ConsultaDadosSimova(SimovaEntidadeEnum.ServicoOrdemDeServico, 345).
                retorno = new SimovaConsultaModulo(Empresa, Revenda).ConsultaDadosSimova(SimovaEntidadeEnum.ServicoOrdemDeServico, Servico);
                //gerando log de requisição
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Servico: {Servico}", JsonConvert.SerializeObject(retorno));

                // The log call above sits inside the try, so if logging throws, the client gets
                // the error response even though the lookup succeeded.
                return Ok(retorno);
            }
            catch (Exception e)
            {
                // Every exception type reaches this catch, and the exception manager decides both
                // the status code and the response body.
                ObjectResult devolverErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // The parameter text is null on failure, so only the URL identifies Empresa,
                // Revenda and the key in the error log.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);

                // If the ObjectResult carries no status code, 500 is used, matching the declared
                // error response.
                return StatusCode(devolverErro.StatusCode.GetValueOrDefault(500), devolverErro.Value);
            }
        }

        /// <summary>
        /// Same flow as ConsultaDadosServico, with the route key sent as
        /// SimovaEntidadeEnum.NumeroPeca.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("Peca/{Empresa}/{Revenda}/{Peca}")]
        public ActionResult<RetornoRegistroSimovaBeltaroModel> ConsultaDadosPeca(int Empresa, int Revenda, int Peca)
        {
            //incializa o request log caso tenha algo descondiderado
            RetornoRegistroSimovaBeltaroModel retorno = null;

            try
            {
                // For example, Peca/1/2/10 becomes ConsultaDadosSimova(NumeroPeca, 10) on a module
                // built with Empresa 1 and Revenda 2.
                retorno = new SimovaConsultaModulo(Empresa, Revenda).ConsultaDadosSimova(SimovaEntidadeEnum.NumeroPeca, Peca);
                //gerando log de requisição
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Peca: {Peca}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult devolverErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // The error log again omits the Empresa, Revenda and Peca text and keeps only the
                // URL and exception message.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);

                return StatusCode(devolverErro.StatusCode.GetValueOrDefault(500), devolverErro.Value);
            }
        }

        /// <summary>
        /// This is the only action whose key is a string, so any non-empty path segment binds and
        /// ApiController does not reject it as malformed input.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("ModeloEquipamento/{Empresa}/{Revenda}/{ModeloEquipamento}")]
        public ActionResult<RetornoRegistroSimovaBeltaroModel> ConsultaDadosModelo(int Empresa, int Revenda, string ModeloEquipamento)
        {
            //incializa o request log caso tenha algo descondiderado
            RetornoRegistroSimovaBeltaroModel retorno = null;

            try
            {
                // The string overload or parameter of ConsultaDadosSimova receives the raw
                // segment, for example ModeloEquipamento/1/2/ABC passes "ABC".
                retorno = new SimovaConsultaModulo(Empresa, Revenda).ConsultaDadosSimova(SimovaEntidadeEnum.ModeloEquipamento, ModeloEquipamento);
                //gerando log de requisição
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Modelo: {ModeloEquipamento}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult devolverErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);

                return StatusCode(devolverErro.StatusCode.GetValueOrDefault(500), devolverErro.Value);
            }
        }

        /// <summary>
        /// Same flow as the other actions, with the key sent as SimovaEntidadeEnum.TipoEquipamento.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("TipoEquipamento/{Empresa}/{Revenda}/{TipoEquipamento}")]
        public ActionResult<RetornoRegistroSimovaBeltaroModel> ConsultaDadosTipoEquipamento(int Empresa, int Revenda, int TipoEquipamento)
        {
            //incializa o request log caso tenha algo descondiderado
            RetornoRegistroSimovaBeltaroModel retorno = null;

            try
            {
                retorno = new SimovaConsultaModulo(Empresa, Revenda).ConsultaDadosSimova(SimovaEntidadeEnum.TipoEquipamento, TipoEquipamento);
                //gerando log de requisição
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Tipo de Equipamento: {TipoEquipamento}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult devolverErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);

                return StatusCode(devolverErro.StatusCode.GetValueOrDefault(500), devolverErro.Value);
            }
        }

        /// <summary>
        /// The Funcionario route key is sent as SimovaEntidadeEnum.DadosTecnico, so the entity kind
        /// differs from the route name.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("Funcionario/{Empresa}/{Revenda}/{Funcionario}")]
        public ActionResult<RetornoRegistroSimovaBeltaroModel> ConsultaDadosFuncionario(int Empresa, int Revenda, int Funcionario)
        {
            //incializa o request log caso tenha algo descondiderado
            RetornoRegistroSimovaBeltaroModel retorno = null;

            try
            {
                // Example: Funcionario/3/4/77 calls ConsultaDadosSimova(DadosTecnico, 77) on a
                // module built with Empresa 3 and Revenda 4.
                retorno = new SimovaConsultaModulo(Empresa, Revenda).ConsultaDadosSimova(SimovaEntidadeEnum.DadosTecnico, Funcionario);
                //gerando log de requisição
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Funcionario: {Funcionario}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult devolverErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);

                return StatusCode(devolverErro.StatusCode.GetValueOrDefault(500), devolverErro.Value);
            }
        }

        /// <summary>
        /// The Parada key is sent as SimovaEntidadeEnum.ParadaMaoDeObra.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("Parada/{Empresa}/{Revenda}/{Parada}")]
        public ActionResult<RetornoRegistroSimovaBeltaroModel> ConsultaDadosParada(int Empresa, int Revenda, int Parada)
        {
            //incializa o request log caso tenha algo descondiderado
            RetornoRegistroSimovaBeltaroModel retorno = null;
            try
            {
                // A new module is created for each request, so nothing from an earlier call
                // carries over.
                retorno = new SimovaConsultaModulo(Empresa, Revenda).ConsultaDadosSimova(SimovaEntidadeEnum.ParadaMaoDeObra, Parada);
                //gerando log de requisição
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Parada: {Parada}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult devolverErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);

                return StatusCode(devolverErro.StatusCode.GetValueOrDefault(500), devolverErro.Value);
            }
        }

        /// <summary>
        /// OrdemServico uses SimovaEntidadeEnum.OrdemDeServico, a member distinct from the
        /// ServicoOrdemDeServico used by the Servico route.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(RetornoRegistroSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("OrdemServico/{Empresa}/{Revenda}/{OrdemServico}")]
        public ActionResult<RetornoRegistroSimovaBeltaroModel> ConsultaDadosOrdemServico(int Empresa, int Revenda, int OrdemServico)
        {
            //incializa o request log caso tenha algo descondiderado
            RetornoRegistroSimovaBeltaroModel retorno = null;
            try
            {
                // Example: OrdemServico/1/2/500 calls ConsultaDadosSimova(OrdemDeServico, 500) on
                // a module built with Empresa 1 and Revenda 2.
                retorno = new SimovaConsultaModulo(Empresa, Revenda).ConsultaDadosSimova(SimovaEntidadeEnum.OrdemDeServico, OrdemServico);
                //gerando log de requisição
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Ordem de Servico: {OrdemServico}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult devolverErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);

                // As in the other actions, RetornaMensagemDeErro's status is used as given, and
                // 500 only when it is null.
                return StatusCode(devolverErro.StatusCode.GetValueOrDefault(500), devolverErro.Value);
            }
        }

    }
}
