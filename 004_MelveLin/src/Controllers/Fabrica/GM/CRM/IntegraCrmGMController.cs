/*
 * Routes GM CRM integration requests to CacIntegraCrmGM. Three GET endpoints return the result of
 * VerificaIntegracao, either for a company and dealership or for a single contact, or list reasons
 * of a given type for a dropdown. One POST runs the integration, but only after the contact-level
 * check passes; it then copies the request fields into a CacFazIntegracaoGM and hands it to
 * FazIntegracao. Every action maps exceptions through ExceptionManager, using the error's own
 * status code or 500.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.GM.CRM
{
    [Route("FabricaGM/CRM")]
    [ApiController]
    public class IntegraCrmGMController : ControllerBase
    {

        /// <summary>
        /// Calls the static two-argument VerificaIntegracao with no contact, unlike
        /// ContatoDeIntegracaoCrmGm below, which passes one.
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("UtilizaIntegracaoCrmGm/{empresa}/{revenda}")]
        public ActionResult<bool> UtilizaIntegracaoCrmGm(int empresa, int revenda)
        {
            try
            {
                return Ok(CacIntegraCrmGM.VerificaIntegracao(empresa, revenda));
            }
            catch (Exception ex)
            {
                var objBeltaroErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objBeltaroErro.StatusCode ?? StatusCodes.Status500InternalServerError, objBeltaroErro.Value);
            }
        }


        /// <summary>
        /// tipoMotivo is forwarded unchanged. Unlike the static calls elsewhere here, this one
        /// needs an instance of CacIntegraCrmGM, built fresh for each request.
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("DropDownMotivosIntegracaoCrmGm/{empresa}/{revenda}/{tipoMotivo}")]
        public ActionResult<MotivosIntegracaoCrmGmModel> BuscarListaMotivosCrmGm(int empresa, int revenda, string tipoMotivo)
        {

            try
            {
                var listaMotivos = new CacIntegraCrmGM().DropDownMotivosIntegracaoCrmGm(empresa, revenda, tipoMotivo);
                return Ok(listaMotivos);
            }
            catch (Exception ex)
            {
                var objBeltaroErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objBeltaroErro.StatusCode ?? StatusCodes.Status500InternalServerError, objBeltaroErro.Value);
            }

        }


        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("IntegraCrmGM")]
        public ActionResult<string> IntegraCRMGM(DadosintegracaoCrmGmModel dados)
        {

            try
            {

                // Uses the same three-argument overload as ContatoDeIntegracaoCrmGm. A contact
                // that endpoint reports as false is refused here with a BeltaroException carrying
                // 412, which the catch below passes to ExceptionManager.
                if (!CacIntegraCrmGM.VerificaIntegracao(dados.Empresa, dados.Revenda, dados.Contato))
                    throw new BeltaroException("Integração não está ativa", null, StatusCodes.Status412PreconditionFailed);

                // Field-by-field copy in which the DTO's Fechar becomes fecha and MotivoGm becomes
                // motivoGM, so renaming either side means updating this mapping.
                var integracao = new CacFazIntegracaoGM
                {
                    empresa = dados.Empresa,
                    revenda = dados.Revenda,
                    contato = dados.Contato,
                    metodo = dados.Metodo,
                    motivoGM = dados.MotivoGm,
                    opcao = dados.Opcao,
                    fecha = dados.Fechar,
                    veiculoNovo = dados.VeiculoNovo
                };
                // If FazIntegracao throws, the success text is never sent and the catch sets the
                // status.
                CacIntegraCrmGM.FazIntegracao(integracao);
                return Ok("Integração Realizada com sucesso!");

            }
            catch (Exception ex)
            {
                var objBeltaroErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objBeltaroErro.StatusCode ?? StatusCodes.Status500InternalServerError, objBeltaroErro.Value);
            }
        }


        /// <summary>
        /// Exposes the same check the POST runs first, so a caller can learn beforehand whether
        /// IntegraCrmGM would refuse this contact with 412.
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("ContatoDeIntegracaoCrmGm/{empresa}/{revenda}/{contato}")]
        public ActionResult<bool> ContatoDeIntegracaoCrmGm(int empresa, int revenda, int contato)
        {

            try
            {
                return Ok(CacIntegraCrmGM.VerificaIntegracao(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objBeltaroErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objBeltaroErro.StatusCode ?? StatusCodes.Status500InternalServerError, objBeltaroErro.Value);
            }

        }
    }
}
