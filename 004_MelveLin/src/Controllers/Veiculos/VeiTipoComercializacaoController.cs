/*
 * Serves the commercialization-type registry over HTTP. One GET gathers calculation conditions,
 * indices, policies and the types themselves for a company. POST, PUT and DELETE write single
 * types through VeiTipoComercializacaoModulo, and a further POST builds an origin selection
 * through FinOrigemModulo. The two module objects are created with the controller instance and are
 * the only state the actions share. Every action uses the same catch block, which hands the
 * exception to ExceptionManager.RetornaMensagemDeErro and answers with the status it reports. PUT
 * and DELETE first ask VerificaBanco whether the record exists and throw a 412 BeltaroException
 * when it does not.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Cadastros/Financeiro/TiposComercializacao")]
    [ApiController]
    public class VeiTipoComercializacaoController : ControllerBase
    {
        /// <summary>
        /// Field initializers run each time the framework constructs the controller, so these
        /// modules are not shared between controller instances.
        /// </summary>
        VeiTipoComercializacaoModulo tipoComercializacaoModulo = new VeiTipoComercializacaoModulo();
        FinOrigemModulo moduloFinOrigem = new FinOrigemModulo();

        [AcceptVerbs("GET")]
        [Route("{empresa}/{revenda}")]
        [ProducesResponseType(typeof(object), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<VeiTipoComercializacaoModel> Get(int empresa, int revenda)
        {
            try
            {
                // Four separate module calls fill the anonymous object, and only the policies
                // lookup also takes revenda; the other three depend on empresa alone. If any call
                // throws, no partial object is returned and the catch block answers instead.
                var tipoComercializacao = new
                {
                    CondicoesParaCalculo = tipoComercializacaoModulo.GetCondicao(empresa),
                    Indices = tipoComercializacaoModulo.GetIndice(empresa),
                    Politicas = tipoComercializacaoModulo.GetPoliticaComercializacao(empresa, revenda),
                    TiposComercializacao = tipoComercializacaoModulo.GetTipoComercializacao(empresa)
                };

                return Ok(tipoComercializacao);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ret.StatusCode is nullable: when RetornaMensagemDeErro leaves it null the
                // response falls back to 500, otherwise the reported code is used, with ret.Value
                // as the body.
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }

        }


        [AcceptVerbs("POST")]
        [Route("InserirTipoComercializacao")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult Post(VeiTipoComercializacaoModel tipoComercializacaoModel)
        {
            try
            {
                tipoComercializacaoModulo.PostTipoComercializacao(tipoComercializacaoModel);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Tipo Comercialização"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }

        }

        [AcceptVerbs("DELETE")]
        [Route("ExcluirTipoComercializacao/{empresa}/{tipoComercializacao}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult Delete(int empresa, string tipoComercializacao)
        {
            try
            {
                // A missing empresa/type pair stops the delete here. The BeltaroException is
                // thrown with code 412 and is caught a few lines down, where it goes through the
                // same RetornaMensagemDeErro mapping as any other error.
                if (!tipoComercializacaoModulo.VerificaBanco(empresa, tipoComercializacao))
                {
                    throw new BeltaroException($"Os valores Empresa {empresa} e Tipo Comercialização {tipoComercializacao} não foram encontrados para excluí-los.", "", null, 412, "");
                }
                tipoComercializacaoModulo.DeleteTipoComercializacao(empresa, tipoComercializacao);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Tipo Comercialização"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }

        }

        [AcceptVerbs("PUT")]
        [Route("AlterarTipoComercializacao/{tipoComercializacaoUpdate}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult Put(VeiTipoComercializacaoModel model, string tipoComercializacaoUpdate)
        {
            try
            {
                // The existence check uses the type named in the route, not
                // model.tipoComercializacao. That route value is also what PutTipoComercializacao
                // receives alongside the body.
                if (!tipoComercializacaoModulo.VerificaBanco(model.empresa, tipoComercializacaoUpdate))
                {
                    throw new BeltaroException($"Valores Empresa {model.empresa} e Tipo Comercialização {model.tipoComercializacao} não forarm encontrados para atualizá-los.", "", null, 412, "");
                }

                tipoComercializacaoModulo.PutTipoComercializacao(model, tipoComercializacaoUpdate);
                return Ok(String.Format("{0} alterado com sucesso!", "Tipo Comercialização"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroOrigem")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult SelRegistroOrigem(FinOrigemModulo model)
        {
            try
            {
                // The body is bound as a FinOrigemModulo, which supplies Empresa and Revenda and,
                // through its BuscaSelRegistro view, the selected items. The fixed arguments true,
                // 2 and "" are passed to SelecionarFinOrigem unchanged.
                return Ok(moduloFinOrigem.SelecionarFinOrigem(model.Empresa, model.Revenda, ((BuscaSelRegistro)model).Selecionados, true, 2, ""));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
        }

    }
}
