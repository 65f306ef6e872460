/*
 * Publishes HTTP endpoints under Faturamento/CEP that each forward their arguments to one of three
 * module fields, or, for GetTipoVia, to a freshly created GerTipoviaModulo, and return the result
 * with status 200. Insert, update, remove and DuplicarAliquota return a fixed confirmation text in
 * place of data. Every action catches any exception and answers with the ObjectResult built by
 * ExceptionManager, using its status code or 500 when it has none.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;

namespace MelveLin.Controllers.Faturamento
{
    [Route("Faturamento/CEP")]
    [ApiController]
    public class FatCepController : ControllerBase
    {
        /// <summary>
        /// FatCepModulo serves most actions, while moduloEstado is used only by GetEstados and
        /// moduloCodMunicipio only by GetMunicipios. All three are recreated with each controller
        /// instance.
        /// </summary>
        FatCepModulo modulo = new FatCepModulo();
        GerEstadoModulo moduloEstado = new GerEstadoModulo();
        FatCodMunicipioModulo moduloCodMunicipio = new FatCodMunicipioModulo();

        [HttpGet]
        [Route("ObterInputVisiveis/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<dynamic> ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda are bound from the route as int, so a non-numeric segment
                // fails model binding and [ApiController] answers 400 before this code runs.
                return Ok(modulo.ObterInputsVisiveis(Empresa, Revenda));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpGet]
        [Route("ValidaCodigoMunicipio/{Codigo}/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<dynamic> ValidaCodigoMunicipio(int Codigo, int Usuario)
        {
            try
            {
                // Codigo and Usuario are passed straight to the module. The declared type is
                // dynamic and the documented 200 type is object, so clients receive whatever shape
                // the module returns.
                return Ok(modulo.ValidaCodigoMunicipio(Codigo, Usuario));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpPost]
        [Route("GetCEPs")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<CEPBriefModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IEnumerable<CEPBriefModel>> GetCEPs(CEPFiltro cepFiltro)
        {
            try
            {
                // The filter arrives in the POST body, and its four fields are passed by position
                // in CEP, Cidade, Bairro, Logradouro order, which has to stay aligned with the
                // parameter list of ListAll.
                return Ok(modulo.ListAll(
                    cepFiltro.CEP,
                    cepFiltro.Cidade,
                    cepFiltro.Bairro,
                    cepFiltro.Logradouro));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpGet]
        [Route("GetCEP/{cep}")]
        [ProducesResponseType(200, Type = typeof(FatCEPModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatCEPModel> GetCEP(int cep)
        {
            try
            {
                // The CEP is bound as int, so leading zeros are lost: a request to GetCEP/01234567
                // reaches the module as 1234567.
                return Ok(modulo.GetCEP(cep));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpPost]
        [Route("insertCEP")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsertCEP(FatCEPModel cep)
        {
            try
            {
                // The module performs the insert and returns nothing, and the confirmation text is
                // fixed, so success shows only as status 200.
                modulo.InsertCEP(cep);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "CEP"));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpPut]
        [Route("updateCEP/{cep}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateCEP(FatCEPModel obj, int cep)
        {
            try
            {
                // The CEP to update comes from the route and the new values come from the body.
                // Both go separately to UpdateCEP, so the route value and any CEP inside obj are
                // not compared here.
                modulo.UpdateCEP(obj, cep);
                return Ok(string.Format("{0} alterado com sucesso!", "CEP"));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpDelete]
        [Route("removeCEP/{cep}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RemoveCEP(int cep)
        {
            try
            {
                // Deletion is keyed only by the integer route value, with the same leading-zero
                // loss as GetCEP.
                modulo.RemoveCEP(cep);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "CEP"));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpGet]
        [Route("GetTipoVia")]
        [ProducesResponseType(200, Type = typeof(List<GerTipoviaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerTipoviaModel>> GetTipoVia()
        {
            try
            {
                // A new GerTipoviaModulo is created on every call, not taken from a field, and its
                // ObterTiposVias result is returned as it is.
                return Ok(new MelveLin.Geral.Modulos.GerTipoviaModulo().ObterTiposVias());
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpGet]
        [Route("GetEstados")]
        [ProducesResponseType(200, Type = typeof(List<ComboGerEstado>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboGerEstado>> GetEstados()
        {
            try
            {
                return Ok(moduloEstado.ComboGerEstado());
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpPost]
        [Route("GetMunicipios")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> GetMunicipios(FatCodMunicipioModulo pFiltro)
        {
            try
            {
                // The POST body is bound into a FatCodMunicipioModulo instance that serves as the
                // filter for the moduloCodMunicipio field, so the filter and the module doing the
                // work are two separate objects of the same type.
                return Ok(moduloCodMunicipio.GetMunicipios(pFiltro));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpPost]
        [Route("GetSelRegistroCidadeUF")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> GetSelRegistroCidadeUF()
        {
            try
            {
                // Takes no input from the route or the body. The SelRegistro is built entirely by
                // FatCepModulo.
                return Ok(modulo.GetSelRegistroCidadeUF());
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        [HttpPost]
        [Route("DuplicarAliquota")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DuplicarAliquota(DuplicarAliquotaModel model)
        {
            try
            {
                // DuplicarAliquotaModel goes whole to the module. The response is a fixed ISSQN
                // text, whatever the model contains.
                modulo.DuplicarAliquota(model);
                return Ok("Alíquota de ISSQN duplicada com sucesso!");
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }


    }
}
