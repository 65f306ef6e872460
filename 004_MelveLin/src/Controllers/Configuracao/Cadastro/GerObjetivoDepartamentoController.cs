/*
 * An ASP.NET Core API controller serving a screen that keeps monthly objectives per department. It
 * offers lookup endpoints for picking Empresa, Revenda and Departamento, a search,
 * read/insert/update/delete of one objective keyed by Empresa, Revenda, Departamento and
 * ResultadoMes, and a duplication action. Search, CRUD and duplication go through the shared
 * GerObjetivoDepartamento field. The lookups build their own GerRevendaModulo or call static
 * GerDepartamento methods. Every action catches any exception and turns it into a status code and
 * body through RetornaMensagemDeErro. Put and Delete first confirm the key with VerificaBanco
 * before changing anything.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using System.Collections.Generic;
using System;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Http;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Enums;

namespace MelveLin.Controllers.Configuracao.Cadastro
{
    /// <summary>
    /// Each action route below is appended to this prefix. For example, ObterInputVisiveis with 1
    /// and 2 is served at
    /// Configuracao/Cadastros/ManutencaoObjetivosMensaisDepartamentos/ObterInputVisiveis/1/2.
    /// Because of ApiController, complex parameters are read from the request body, and invalid
    /// model state is answered with 400 before the action runs.
    /// </summary>
    [Route("Configuracao/Cadastros/ManutencaoObjetivosMensaisDepartamentos")]
    [ApiController]
    public class GerObjetivoDepartamentoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so each request gets its own
        /// module instance. No state in it is carried between calls.
        /// </summary>
        private GerObjetivoDepartamento modulo = new GerObjetivoDepartamento();

        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<object> ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {

                // The flag is true only when RevendaMontadora is exactly "S". The comparison is
                // ordinal and case-sensitive, so "s", null or any other value gives false.
                bool beltaroRevenda = new GerRevendaModulo(Empresa, Revenda).RevendaMontadora == "S" ? true : false;

                // The flag goes back wrapped in an object, so the JSON looks like {
                // "beltaroRevenda": true }.
                return Ok(new { beltaroRevenda });
            }
            catch (Exception ex)
            {
                // Every catch block in this controller follows the same steps.
                // RetornaMensagemDeErro maps the exception to an ObjectResult, and its status and
                // value are copied into the response.
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The ObjectResult's StatusCode is nullable. When the mapper leaves it unset,
                // GetValueOrDefault(500) makes the response a 500 with the mapped value as the
                // body.
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(GerRevendaModulo pFiltro)
        {
            try
            {
                // A fresh GerRevendaModulo is built only to call the lookup method. The posted
                // pFiltro is what carries the filter values.
                var geral = new GerRevendaModulo();
                // This call differs from SelRegistroEmpresa (3, false) and
                // SelRegistroEmpresaDuplicar (7, true) only in these two arguments. The
                // SelRegistro is returned directly, and its implicit conversion to
                // ActionResult<SelRegistro> yields a 200 response.
                return geral.SelRegistroGerRevenda(pFiltro, 5, false);
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroGerDepartamentoMultiplo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerDepartamentoMultiplo(GerDepartamentoAux pFiltro)
        {

            try
            {             

                // MultiplaEscolha is true here, so the built lookup is requested in
                // multiple-choice mode.
                var SelRegistro = GerDepartamento.SelDepartamentoEmpresaRevenda(pFiltro, MultiplaEscolha: true);

                // execute() is called on the built SelRegistro before it is returned.
                // SelDepartamentoDuplicar below returns its SelRegistro without this call.
                SelRegistro.execute();

                return SelRegistro;
                
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }


        [AcceptVerbs("POST")]
        [Route("ProcurarObjetivosMensaisDepartamentos")]
        [ProducesResponseType(200, Type = typeof(List<ResultadoObjetivoMensalDepartamento>))]
        [ProducesResponseType(412, Type = typeof(List<ResultadoObjetivoMensalDepartamento>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResultadoObjetivoMensalDepartamento>> ProcurarObjetivosMensaisDepartamentos(BuscaObjetivoMensalDepartamento pFiltro)
        {
            try
            {
                // The search runs on the shared module. Its list is returned with 200 unchanged,
                // and any failure inside goes to the catch block.
                var resultado = modulo.ProcurarObjetivosMensaisDepartamentos(pFiltro);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroEmpresa")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresa(GerRevendaModulo pFiltro)
        {
            try
            {
                GerRevendaModulo geral = new GerRevendaModulo();
                // This is the same method as SelRegistroEmpresaDuplicar, with the arguments 3 and
                // false instead of 7 and true.
                return geral.SelRegistroGerRevenda(pFiltro, 3, false);
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }

        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroFiltroEmpresaAusente pFiltro)
        {
            try
            {
                GerRevendaModulo geral = new GerRevendaModulo();
                // This uses SelRegistroEmpresaAusente instead of SelRegistroGerRevenda, with a
                // filter type named for the missing company. The boolean argument is false.
                return geral.SelRegistroEmpresaAusente(pFiltro, false);
            }
            catch (Exception exception)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerDepartamentoEmpresaRevendaDupla(SelRegistroFiltroGerDepartamentoEmpresaRevendaDupla pFiltro)
        {
            try
            {
                // All three flags are passed as false. The result is executed and then wrapped in
                // Ok, so the response is 200 with the SelRegistro as body.
                SelRegistro SelRegistro = GerDepartamento.SelRegistroGerDepartamentoEmpresaRevendaDupla(pFiltro, false, false, false);
                SelRegistro.execute();
                return Ok(SelRegistro);

            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }



        #region "Duplicar Objetivo Mensal Departamento" 

        [AcceptVerbs("POST")]
        [Route("SelRegistroEmpresaDuplicar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaDuplicar(GerRevendaModulo pFiltro)
        {
            try
            {
                GerRevendaModulo geral = new GerRevendaModulo();
                // This is the duplication-screen variant of the company lookup. It passes 7 and
                // true where SelRegistroEmpresa passes 3 and false.
                return geral.SelRegistroGerRevenda(pFiltro, 7, true);
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }


        [AcceptVerbs("POST")]
        [Route("SelRevendaDuplicar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRevendaDuplicar(ObterRevenda pFiltro)
        {
            try
            {
                GerRevendaModulo geral = new GerRevendaModulo();
                // Like SelDepartamentoDuplicar, this lookup is requested with MultiplaEscolha set
                // to true.
                return geral.SelRevendaDuplicada(pFiltro, MultiplaEscolha: true);
            }
            catch (Exception exception)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelDepartamentoDuplicar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelDepartamentoDuplicar(GerDepartamentoEmpresaRevenda pFiltro)
        {
            try
            {
                // The lookup is built from a GerDepartamentoEmpresaRevenda filter in
                // multiple-choice mode. It is returned with Ok right away, with no execute() call
                // in this action.
                SelRegistro SelRegistro = GerDepartamento.SelDepartamentoMultiplaEmpresa(pFiltro, MultiplaEscolha: true);


                return Ok(SelRegistro);

            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        #endregion



        [AcceptVerbs("POST")]
        [Route("GetObjetivoMensalDepartamento")]
        [ProducesResponseType(200, Type = typeof(GerControlaAprovacaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GetObjetivoMensalDepartamento(ResultadoObjetivoMensalDepartamento model)
        {
            try
            {
                // Whatever GetGerObjetivoDepartamento returns becomes the body. If it returns
                // null, the default ASP.NET Core formatters answer 204 No Content instead of 200.
                return Ok(modulo.GetGerObjetivoDepartamento(model));
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostObjetivoMensalDepartamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PostObjetivoMensalDepartamento(GerObjetivoDepartamentoModelRequest model)
        {
            try
            {
                // The insert runs on the shared module. The success message is sent only if this
                // call returns without throwing.
                modulo.PostGerObjetivoDepartamento(model);
                // The format has one fixed argument, so the body is always "Objetivo Mensal
                // inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Objetivo Mensal"));
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutObjetivoMensalDepartamento/{Empresa}/{Revenda}/{Departamento}/{ResultadoMes}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PutObjetivoMensalDepartamento(GerObjetivoDepartamentoModelRequest model, int Empresa, int Revenda, int Departamento, DateTime ResultadoMes)
        {
            // The key check runs before the try block. A false result returns 400 with a fixed
            // text and never reaches PutGerObjetivoDepartamento. An exception thrown by
            // VerificaBanco itself is not mapped by RetornaMensagemDeErro and goes on to the
            // ASP.NET Core pipeline.
            if (!modulo.VerificaBanco(Empresa, Revenda, Departamento, ResultadoMes)) { return BadRequest("Erro ao identificar o campo"); }

            try
            {
                // The path values are passed to the module next to the body model. These are the
                // same values VerificaBanco just checked.
                modulo.PutGerObjetivoDepartamento(model, Empresa, Revenda, Departamento, ResultadoMes);
                // This produces "Objetivo Mensal alterado com sucesso!".
                return Ok(string.Format("{0} alterado com sucesso!", "Objetivo Mensal"));
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteObjetivoMensalDepartamento/{Empresa}/{Revenda}/{Departamento}/{ResultadoMes}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DeleteObjetivoMensalDepartamento(int Empresa, int Revenda, int Departamento, DateTime ResultadoMes)
        {
            // This is the same pre-check as in PutObjetivoMensalDepartamento. Deletion runs only
            // when VerificaBanco returns true, and a false result gives 400 with the same fixed
            // text.
            if (!modulo.VerificaBanco(Empresa, Revenda, Departamento, ResultadoMes)) { return BadRequest("Erro ao identificar o campo"); }
            try
            {
                modulo.DeleteGerObjetivoDepartamento(Empresa, Revenda, Departamento, ResultadoMes);
                // This produces "Objetivo Mensal excluído(s) com sucesso!". It is returned only
                // after the module's delete has completed without throwing.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Objetivo Mensal"));
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }




        [AcceptVerbs("POST")]
        [Route("Duplicar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult Duplicar(DuplicacaoObjetivoDepartamentoModel model)
        {
            try
            {
                // The result is read inverted. A false return from DuplicarObjetivoDepartamento is
                // treated as success, and true leads to the error branch.
                if (!modulo.DuplicarObjetivoDepartamento(model))
                {
                    // With an empty argument array, string.Format returns the literal unchanged,
                    // so the body is "Referência duplicada com sucesso".
                    return Ok(string.Format("Referência duplicada com sucesso", Array.Empty<object>()));
                }
                else
                {
                    // The exception is created with status 500 and is caught at once by the catch
                    // below. It then passes through RetornaMensagemDeErro like any other failure,
                    // so the status the client sees comes from that mapper.
                    throw new BeltaroException("[Erro 2459] Erro durante a geração das referências.", "", null, 500, "", null);
                }
            }
            catch (Exception ex)
            {
                ObjectResult objerror = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objerror.StatusCode.GetValueOrDefault(500), objerror.Value);
            }
        }
    }
}
