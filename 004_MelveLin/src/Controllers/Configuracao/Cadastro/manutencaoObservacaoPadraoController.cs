/*
 * Serves read, insert, update and delete of standard observations in GER_OBSERVACAO_PADRAO, keyed
 * by empresa, revenda and observation code. Each write builds its SQL text and runs it through
 * Conexao.ManipulasiData. It then records the change with FuncoesGerais.GravaLogAlteracao, passing
 * an operation letter (I, A or E), a key string "empresa-revenda-code" and a before and after
 * image of the record. Update and delete first read the current row with the aliased query from
 * GetSelectString, so the log gets the state before the change. A failed write is caught and
 * returned as status 400 with the messages from RetornaMensagemUsuario.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;


namespace MelveLin.Controllers.Configuracao.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class manutencaoObservacaoPadraoController : ControllerBase
    {
        public DataSet dataSet { get; private set; }

        /// <summary>
        /// Shared by Post, Put and ExcluirDocumentoPadrao only to write the change log after each
        /// successful statement.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public manutencaoObservacaoPadraoModels manutencaoObservacao { get; private set; }

        /// <summary>
        /// The aliases match the property names of manutencaoObservacaoPadraoModels that this
        /// controller uses. The trailing space lets callers append a where clause directly.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select EMPRESA as empresa,
                            REVENDA as revenda,
                            OBSERVACAO_PADRAO as codObservacaoPadrao,
                            ABREVIADA as observacaoAbreviada,
                            OBSERVACAO as observacao
                       from GER_OBSERVACAO_PADRAO ";
        }

        /// <summary>
        /// Reads the raw column names rather than the aliased query. Int32.Parse throws if empresa,
        /// revenda or observacao_padrao comes back null, because the null becomes an empty string.
        /// </summary>
        [HttpGet]
        [Route("manutencaoObservacaoPadrao/{Empresa}/{Revenda}")]
        public manutencaoObservacaoPadraoModels[] Get(int Empresa, int Revenda)
        {
            // Empresa and Revenda are bound as ints, so only digits reach the query text.
            String sql = $"select * from ger_observacao_padrao where empresa = {Empresa} " +
                $"and revenda = {Revenda}" +
                "order by observacao_padrao";

            dataSet = Conexao.GetInstance().GetData(sql);

            manutencaoObservacaoPadraoModels[] _manutencaoObservacao = new manutencaoObservacaoPadraoModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                _manutencaoObservacao[i] = new manutencaoObservacaoPadraoModels();
                _manutencaoObservacao[i].empresa = Int32.Parse(dataSet.Tables[0].Rows[i]["empresa"].ToString());
                _manutencaoObservacao[i].revenda = Int32.Parse(dataSet.Tables[0].Rows[i]["revenda"].ToString());
                _manutencaoObservacao[i].codObservacaoPadrao = Int32.Parse(dataSet.Tables[0].Rows[i]["observacao_padrao"].ToString());
                _manutencaoObservacao[i].observacaoAbreviada = dataSet.Tables[0].Rows[i]["abreviada"].ToString();
                _manutencaoObservacao[i].observacao = dataSet.Tables[0].Rows[i]["observacao"].ToString();
            }
            return _manutencaoObservacao;
        }
        /// <summary>
        /// The same object is passed as both the old and the new image in the log, because no
        /// earlier record exists for an insert.
        /// </summary>
        [HttpPost]
        [Route("manutencaoObservacaoPadrao")]
        public ActionResult Post([FromBody] manutencaoObservacaoPadraoModels manutencaoObservacao)
        {
            try
            {
                // Single quotes in text fields are doubled so they stay inside the SQL string
                // literal. observacaoAbreviada is null-conditional, but observacao is not, so a
                // null observacao throws and the request ends in the 400 branch.
                String cSql = "insert into ger_observacao_padrao (empresa, revenda, observacao_padrao, abreviada, observacao) values " +
                                "(" + manutencaoObservacao.empresa.ToString() +
                                "," + manutencaoObservacao.revenda.ToString() +
                                "," + manutencaoObservacao.codObservacaoPadrao.ToString() +
                                ",'" + manutencaoObservacao.observacaoAbreviada?.Replace("'", "''") +
                                "','" + manutencaoObservacao.observacao.Replace("\n", "\r\n").Replace("'", "''") +
                                "')";

                Conexao.GetInstance().ManipulasiData(cSql);

                // Runs only after ManipulasiData returns without throwing. For empresa 1, revenda
                // 2 and code 15, the log key is "1-2-15".
                _funcoesGerais.GravaLogAlteracao(manutencaoObservacao.empresa, manutencaoObservacao.revenda, "I", "GER_OBSERVACAO_PADRAO", $"{manutencaoObservacao.empresa}-{manutencaoObservacao.revenda}-{manutencaoObservacao.codObservacaoPadrao}", manutencaoObservacao, manutencaoObservacao);

                return Ok("Observacão Padrão inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                List<string> lMsg = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lMsg);
            }
        }

        /// <summary>
        /// CodigoOriginal in the route finds the row, and the body's codObservacaoPadrao is written
        /// over it, so an observation can be renumbered. For example, route 5 with body code 7
        /// changes row 5 into 7.
        /// </summary>
        [HttpPut]
        [Route("manutencaoObservacaoPadrao/{CodigoOriginal}")]
        public ActionResult Put([FromBody] manutencaoObservacaoPadraoModels manutencaoObservacao, int CodigoOriginal)
        {
            try
            {
                // Must run before the update. Once the code changes, the row can no longer be
                // found under CodigoOriginal, and the log would lose its before image.
                manutencaoObservacaoPadraoModels manutencaoAntiga = Conexao.GetInstance().Obter<manutencaoObservacaoPadraoModels>($"{GetSelectString()} where EMPRESA = {manutencaoObservacao.empresa} and REVENDA = {manutencaoObservacao.revenda} and OBSERVACAO_PADRAO = {CodigoOriginal}", false);

                String cSql = "update ger_observacao_padrao set " +
                                "ABREVIADA ='" + manutencaoObservacao.observacaoAbreviada?.Replace("'", "''") +
                                "', OBSERVACAO_PADRAO =" + manutencaoObservacao.codObservacaoPadrao.ToString() +
                                ", OBSERVACAO ='" + manutencaoObservacao.observacao.Replace("\n", "\r\n").Trim().Replace("'", "''") +
                                " ' where empresa = " + manutencaoObservacao.empresa.ToString() +
                                "and revenda =" + manutencaoObservacao.revenda.ToString() +
                                "and observacao_padrao =" + CodigoOriginal.ToString();

                Conexao.GetInstance().ManipulasiData(cSql);

                // The log key uses the new code from the body, so in the renumbering example it is
                // "1-2-7", not "1-2-5".
                _funcoesGerais.GravaLogAlteracao(manutencaoObservacao.empresa, manutencaoObservacao.revenda, "A", "GER_OBSERVACAO_PADRAO", $"{manutencaoObservacao.empresa}-{manutencaoObservacao.revenda}-{manutencaoObservacao.codObservacaoPadrao}", manutencaoAntiga, manutencaoObservacao);

                return Ok("Observacão Padrão alterado com sucesso!");
            }
            catch (Exception e)
            {
                List<string> lMsg = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lMsg);
            }
        }

        /// <summary>
        /// The row is read before it is deleted, because afterwards it no longer exists. It is
        /// passed as both images in the log under the operation letter "E".
        /// </summary>
        [HttpDelete]
        [Route("manutencaoObservacaoPadrao/{empresa}/{revenda}/{codigo}")]
        public ActionResult ExcluirDocumentoPadrao(int empresa, int revenda, int codigo)
        {
            try
            {
                manutencaoObservacaoPadraoModels manutencaoAntiga = Conexao.GetInstance().Obter<manutencaoObservacaoPadraoModels>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and OBSERVACAO_PADRAO = {codigo}", false);

                String cSql = "delete from ger_observacao_padrao " +
                    "   where empresa = " + empresa.ToString() +
                    "     and revenda = " + revenda.ToString() +
                    "     and observacao_padrao = " + codigo.ToString();

                Conexao.GetInstance().ManipulasiData(cSql);

                _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "GER_OBSERVACAO_PADRAO", $"{empresa}-{revenda}-{codigo}", manutencaoAntiga, manutencaoAntiga);

                return Ok("Observacão Padrão excluído(s) com sucesso!");
            }
            catch (Exception e)
            {
                List<string> lMsg = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lMsg);
            }
        }

        /// <summary>
        /// The lookup work is delegated to GerObservacaoPadraoModulo. Errors go through
        /// ExceptionManager.RetornaMensagemDeErro instead of RetornaMensagemUsuario, and its status
        /// is used, or 500 when none is set.
        /// </summary>
        [HttpPost]
        [Route("ManutencaoObservacaoPadrao/SelRegistro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroObservacaoPadrao(GerObservacaoPadraoSelRegistro request)
        {
            try
            {
                return Ok(new global::MelveLin.Geral.Modulos.GerObservacaoPadraoModulo().SelRegistroObservacaoPadrao(request));
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
    }
}
