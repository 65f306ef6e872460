/*
 * Exposes HTTP endpoints under the Cadastro prefix for vehicle colours, the links between models
 * and paint types, and two record-selection lookups. Each action hands its arguments to a module
 * and wraps the outcome. Most actions use the single CoresModulo held by the controller, while the
 * selection actions build their own module objects. Failures take one of two shapes: actions using
 * ExceptionManager reply with the status it picks, or 500 when it picks none, and actions using
 * Conexao reply 400 with a list of user messages. The colour list at /Veiculo/Cores is also logged
 * on both success and failure.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Veiculo;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Cadastro")]
    [ApiController]
    public partial class CoresVeiculoController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller instance and shared by all of its actions, so the
        /// actions need no particular call order.
        /// </summary>
        CoresModulo coresModulo = new CoresModulo();

        /// <summary>
        /// GET Cadastro/ObterInputVisiveisVeiculo/{Empresa}/{Revenda} takes both values from the
        /// path, for example 1 and 3, and returns the module's answer for that pair unchanged in a
        /// 200.
        /// </summary>
        [HttpGet]
        [Route("ObterInputVisiveisVeiculo/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                return Ok(coresModulo.ObterInputVisiveis(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable, so when the mapped error carries none the reply falls
                // back to 500, with Value as the body.
                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        }

        /// <summary>
        /// GET Cadastro/CoresVeiculo/{Empresa} lists the colours of one company.
        /// </summary>
        [HttpGet]
        [Route("CoresVeiculo/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(CoresVeiculoModels[]))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CoresVeiculoModels[]> GetCoresVeiculo(int Empresa)
        {
            try
            {
                CoresModulo modulo = coresModulo;
                // The cast turns the module result into the typed action result, which the
                // framework then serializes as the 200 body.
                return (ActionResult<CoresVeiculoModels[]>)modulo.GetCores(Empresa);
            }
            catch (Exception error)
            {
                // Any exception, of whatever kind, becomes a 400 whose body is the list of
                // messages Conexao builds from it.
                List<string> value = Conexao.GetInstance().RetornaMensagemUsuario(error);
                // StatusCode yields a plain ObjectResult, and casting it to ActionResult first
                // lets the implicit conversion to ActionResult<T> apply.
                return (ActionResult<CoresVeiculoModels[]>)(ActionResult)StatusCode(400, value);
            }
        }

        /// <summary>
        /// GET Cadastro/CoresDenatran returns the module's list directly and has no try/catch, so
        /// any exception reaches the framework's own error handling.
        /// </summary>
        [HttpGet]
        [Route("CoresDenatran")]
        public List<string> GetCoresDenatran()
        {
            return coresModulo.ListaCores();
        }

        /// <summary>
        /// POST Cadastro/CoresVeiculo inserts the colour sent in the body, and the 200 body is only
        /// a fixed confirmation text, not the stored record.
        /// </summary>
        [HttpPost]
        [Route("CoresVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CoresVeiculoModels> Post(CoresVeiculoModels coresVeiculo)
        {
            try
            {
                coresModulo.Post(coresVeiculo);
                return (ActionResult<CoresVeiculoModels>)(ActionResult)Ok((object)string.Format("{0} inserido(a) com sucesso!", "Cor"));
            }
            catch (Exception error)
            {
                List<string> value = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return (ActionResult<CoresVeiculoModels>)(ActionResult)StatusCode(400, value);
            }
        }

        /// <summary>
        /// PUT on the same route updates the colour, with success and failure shaped like the
        /// insert.
        /// </summary>
        [HttpPut]
        [Route("CoresVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CoresVeiculoModels> Put(CoresVeiculoModels coresVeiculo)
        {
            try
            {
                coresModulo.Put(coresVeiculo);
                return (ActionResult<CoresVeiculoModels>)(ActionResult)Ok((object)string.Format("{0} alterado com sucesso!", "Cor"));
            }
            catch (Exception error)
            {
                List<string> value = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return (ActionResult<CoresVeiculoModels>)(ActionResult)StatusCode(400, value);
            }
        }

        /// <summary>
        /// The delete uses POST on its own route so that the key model travels in the body, and the
        /// whole model goes to the module.
        /// </summary>
        [HttpPost]
        [Route("ExcluirCoresVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirCorVeiculo(ExcluirCoresVeiculosModel corVeiculo)
        {
            try
            {
                coresModulo.Delete(corVeiculo);
                return (ActionResult<string>)(ActionResult)Ok((object)string.Format("{0} excluído(s) com sucesso!", "Cor"));
            }
            catch (Exception error)
            {
                List<string> value = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return (ActionResult<string>)(ActionResult)StatusCode(400, value);
            }
        }

        /// <summary>
        /// POST Cadastro/ObterTipoPinturaModelo reads the paint-type list matching the filter in
        /// the body and returns that list as the 200 body.
        /// </summary>
        [HttpPost]
        [Route("ObterTipoPinturaModelo")]
        [ProducesResponseType(200, Type = typeof(List<VeiCorTipoPinturaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GetCorModelo(ObterCoresVeiculosModel corVeiculo)
        {
            try
            {
                List<VeiCorTipoPinturaModel> tipoPinturaModelo = coresModulo.GetTipoPinturaModelo(corVeiculo);
                return Ok(tipoPinturaModelo);
            }
            catch (Exception error)
            {
                List<string> value = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return StatusCode(400, value);
            }
        }

        /// <summary>
        /// Inserts one model and paint-type link, and the confirmation text is sent only if the
        /// module call returns without throwing.
        /// </summary>
        [HttpPost]
        [Route("TipoPinturaModelo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PostTipoPinturaModelo(VeiCorTipoPinturaModel modeloTipoPintura)
        {
            try
            {
                coresModulo.PostTipoPinturaModelo(modeloTipoPintura);
                return Ok((object)string.Format("{0} inserido(a) com sucesso!", "Modelo e Tipo Pintura"));
            }
            catch (Exception error)
            {
                List<string> value = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return StatusCode(400, value);
            }
        }

        [HttpPost]
        [Route("ExcluirTipoPinturaModelo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirTipoPinturaModelo(ExcluirCoresVeiculosModel corVeiculo)
        {
            try
            {
                // Only Empresa, Cor and Modelo from the body are passed on, so any other field of
                // the model is ignored here.
                coresModulo.DeleteTipoPinturaModelo(corVeiculo.Empresa, corVeiculo.Cor, corVeiculo.Modelo);
                return Ok((object)string.Format("{0} excluído(s) com sucesso!", "Modelo e Tipo Pintura"));
            }
            catch (Exception error)
            {
                List<string> value = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return StatusCode(400, value);
            }
        }

        /// <summary>
        /// POST Cadastro/SelecionarModelo builds a selection over vehicle models, and the body
        /// binds to the module type itself and serves as the filter.
        /// </summary>
        [HttpPost]
        [Route("SelecionarModelo")]
        public CNPComponentes.SelRegistro SelecionarCentroCustoItensRateio(Veiculo.Modulo.VeiModeloModulo pFiltro)
        {
            Veiculo.Modulo.VeiModeloModulo cnpProcedimentosVeiculoUsado = new();
            // A fresh module produces the selection object, with false passed as the second
            // argument.
            CNPComponentes.SelRegistro cnpSelRegistro = cnpProcedimentosVeiculoUsado.SelRegistroVeiModelo(pFiltro, false);
            // execute() runs before the return, so the response carries the selection's state
            // after that call, and nothing here catches an exception it throws.
            cnpSelRegistro.execute();
            return cnpSelRegistro; 
        }

        /// <summary>
        /// POST Cadastro/SelRegistroICarrosVeiculo does the same kind of selection for colours
        /// through a new IcaCorModulo, and its errors are mapped by ExceptionManager.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(CNPComponentes.SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof (BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof (BeltaroExceptionModel))]
        [HttpPost, Route("SelRegistroICarrosVeiculo")]
        public ActionResult SelRegistroICarros(Veiculo.Modulo.IcaCorModulo pFiltro)
        {
            try
            {
                Veiculo.Modulo.IcaCorModulo ica = new();
                return Ok(ica.SelRegistroIcaCor(pFiltro));
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Geral.TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("/Veiculo/Cores/{Empresa}")]
        public ActionResult<List<DTO.Models.Geral.TipoGenericoModel>> ObterListaCores(int Empresa)
        {
            try
            {
                var model = coresModulo.GetCorVeiculoSimples(Empresa);

                // Before replying, it logs the full request URL, the parameter as text (for
                // example "Empresa: 7") and the result serialized with Newtonsoft.Json.
                CNPComponentes.CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa}", Newtonsoft.Json.JsonConvert.SerializeObject(model));

                return Ok(model);
            }
            catch (Exception ex)
            {
                var erroMsg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // On failure the log gets no parameter text, and the exception message takes the
                // place of the result.
                CNPComponentes.CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message);

                return StatusCode(erroMsg.StatusCode ?? 500, erroMsg.Value);
            }
        } 
    }
}
