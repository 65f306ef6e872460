/*
 * Provides create, read, update and delete endpoints for price tables keyed by company (empresa)
 * and table number (tabela), all backed by one PecTabelaPrecoModulo. ObtemRegistro maps exceptions
 * through ExceptionManager like the substitution controller. The list, insert, update and delete
 * actions instead build a user message with Conexao.GetInstance().RetornaMensagemUsuario and
 * always answer 400. Update and delete first look up the record from the route key, return 400
 * when it is absent, and only then call the module.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/TabelaPrecos")]
    [ApiController]
    public class PecTabelaPrecoController : ControllerBase
    {
        /// <summary>
        /// One module per controller instance, shared by every action in a request.
        /// </summary>
        PecTabelaPrecoModulo modulo = new PecTabelaPrecoModulo();

        #region Obter e Gerenciar

        [Route("ObtemRegistro")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(PecTabelaPrecoModel))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<PecTabelaPrecoModel> ObtemRegistroPecTabelaPreco(PecTabelaPrecoBaseModel Identificador)
        {
            try
            {
                // The key sent in the request body selects the record, and the module's result is
                // returned as 200.
                return Ok(modulo.ObterRegistroPecTabelaPreco(Identificador));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }


        /// <summary>
        /// Lista todas as tabelas de preço da empresa solicitada.
        /// </summary>
        [Route("PecTabelaPrecos/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<PecTabelaPrecoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        public ActionResult<List<PecTabelaPrecoModel>> GetTabelaPrecos(int empresa)
        {

            try
            {
                // The company comes from the URL segment; a segment that is not an integer fails
                // model binding and, under [ApiController], is rejected with 400 before this call.
                return Ok(modulo.ObterListaPecTabelaPreco(empresa));
            }
            catch (Exception ex)
            {
                // Every failure in this action is reported as 400 with the message built from the
                // exception; the empty second argument is passed as given.
                var resultadoErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, resultadoErro);
            }
        }

        /// <summary>
        /// Cria uma nova Tabela de Preco
        /// </summary>
        [Route("InserirPecTabelaPrecos")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<string> PostTabelaPrecos(PecTabelaPrecoModel model)
        {
            try
            {
                // The insert returns nothing, so success is signalled only by the fixed
                // confirmation text below.
                modulo.CriaRegistroPecTabelaPreco(model);

                return Ok($"{"Tabela de Preços"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultadoErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, resultadoErro);
            }
        }

        /// <summary>
        /// Atualiza as informações da Tabela de Preço informado.
        /// </summary>
        [Route("AlterarPecTabelaPrecos/{empresa}/{tabela}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        [AcceptVerbs("PUT")]
        public ActionResult<string> PutTabelaPrecos(PecTabelaPrecoModel model, int empresa, int tabela)
        {
           
            // The record to change is identified by the route values, and this key is passed to
            // the module separately from the body model.
            var TabelaPreco = new PecTabelaPrecoBaseModel()
            {
                Empresa = empresa,
                Tabela = tabela
            };
            // Example: PUT AlterarPecTabelaPrecos/1/7 with no table 7 for company 1 returns 400
            // "Erro ao identificar o campo Tabela 7" without calling the update.
            if (modulo.ObterRegistroPecTabelaPreco(TabelaPreco) == null)
            {
                return StatusCode(400, $"Erro ao identificar o campo Tabela {tabela}");
            }
            try
            {
                // The module receives both the new data and the route key, so it is the module
                // that decides how the two are combined.
                modulo.AlteraRegistroPecTabelaPreco(model, TabelaPreco);
                return Ok(string.Format("{0} alterado com sucesso!", "Tabelas de Preços"));
            }
            catch (Exception ex)
            {
                var resultadoErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, resultadoErro);
            }
        }

        /// <summary>
        /// Exclui Tabela de Preco.
        /// </summary>
        [Route("DeletarPecTabelaPrecos/{empresa}/{tabela}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        [AcceptVerbs("DELETE")]
        public ActionResult<string> DeleteTabelaPrecos(int empresa, int tabela)
        {
            // The key is built only from the route, since a DELETE request carries no body model
            // here.
            var TabelaPreco = new PecTabelaPrecoBaseModel()
            {
                Empresa = empresa,
                Tabela = tabela
            };
            // Uses the same existence check as the update, so deleting a missing table returns 400
            // naming the table number and never reaches the module.
            if (modulo.ObterRegistroPecTabelaPreco(TabelaPreco) == null)
            {
                return StatusCode(400, $"Erro ao identificar o campo Tabela {tabela}");
            }
            try
            {
                modulo.ExcluiRegistroPecTabelaPreco(TabelaPreco);
                return Ok($"{"Tabela de Preços"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultadoErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, resultadoErro);
            }
        }
        #endregion
    }
}
