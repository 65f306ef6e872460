/*
 * Serves the fixed lookup lists used by the Credere registration screens: stores, professions,
 * occupations and banks. Every action creates a fresh CredereDominiosModulo, calls one SelRegistro
 * method on it with false and returns the resulting list with status 200. No action takes input,
 * so each response depends only on the module's data. On failure each action logs the exception
 * through uteisCredereModulo with a text naming the route and a method. These calls omit the
 * integration-type argument that the client controller passes. The exception is then turned into a
 * response by ExceptionManager, using 500 when no status code is provided.
 */
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Financeiro.Cadastros;
using System;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using System.Collections.Generic;
using MelveLin.Infra.Interfaces;
using MelveLin.Parcerias.Modulo;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    public partial class VeiCadastrosCredereController
    {
        #region Revenda/Loja
        /// <summary>
        /// Chama o módulo de Consulta para o CNPLookup para Loja.
        /// </summary>
        /// <returns>Retorna lista de Lojas</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaLojaCredere")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroLojaCredereModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroLojaCredereModel>> SelRegistroLojaCredere()
        {
            // The module is created inside the try, so a failure during construction follows the
            // same log-and-translate path as a failure during the query.
            try
            {
                var _moduloCrdDominio = new CredereDominiosModulo();
                // Every list action in this controller passes false the same way. The list object
                // from the module is returned unchanged.
                return Ok(_moduloCrdDominio.SelRegistroLojas(false));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/SelecionaLojaCredere] Método [SelRegistroLojas].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // GetValueOrDefault(500) behaves like the ?? 500 used elsewhere: a translated 412
                // stays 412 and a missing code becomes 500.
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }
        #endregion

        #region ProfissaoCredere
        /// <summary>
        /// Chama o módulo de consulta do SEL_PROFISSAO_CREDERE
        /// </summary>
        /// <returns>Lista de Profissão</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaProfissaoCredere")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroProfissaoCredereModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroProfissaoCredereModel>> SelRegistroProfissaoCredere()
        {
            try
            {
                var _moduloCrdDominio = new CredereDominiosModulo();
                return Ok(_moduloCrdDominio.SelRegistroProfissao(false));
            }
            catch (Exception e)
            {
                // The log text names SelRegistroProfissaoCredere, the controller method, rather
                // than the module method SelRegistroProfissao. Log searches must use this text.
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/SelecionaProfissaoCredere] Método [SelRegistroProfissaoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo de consulta do SelRegistroListaFixa.
        /// </summary>
        /// <returns>Lista de Ocupação</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaOcupacaoCredere")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroOcupacaoCredere()
        {
            try
            {
                var _moduloCrdDominio = new CredereDominiosModulo();
                // The occupation list is typed with the generic SelRegistroListaFixaModel, whereas
                // the other lists here use Credere-specific models.
                return Ok(_moduloCrdDominio.SelRegistroOcupacao(false));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/SelecionaOcupacaoCredere] Método [SelRegistroOcupacaoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }
        #endregion

        #region BanksCredere
        /// <summary>
        /// Chama o módulo de consulta do SelRegistroListaFixa.
        /// </summary>
        /// <returns>Lista de Banco</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaBancoCredere")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroBancoCredereModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroBancoCredereModel>> SelRegistroBancoCredere()
        {
            try
            {
                var _moduloCrdDominio = new CredereDominiosModulo();
                return Ok(_moduloCrdDominio.SelRegistroBanco(false));
            }
            catch (Exception e)
            {
                // Here the logged text names SelecionaBancoCredere, which is the route, where the
                // other actions name a method. Log searches for bank failures must use that text.
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/SelecionaBancoCredere] Método [SelecionaBancoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }
        #endregion
    }
}
