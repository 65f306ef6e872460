/*
 * Provides CRUD endpoints for the ctb_categoria_contabil table, keyed by empresa and categoria, by
 * building SQL text and running it through the shared Conexao singleton. Reads map each row of the
 * returned DataSet into a model array. Insert, update and delete each write a change-log entry
 * through GravaLogAlteracao after their statement runs, using the operation codes I, A and E.
 * Update and delete first load the existing row so the log can receive its prior values.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.IntegracaoContabil.Cadastros;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using MelveLin.Geral;
using MelveLin.Contabilidade;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Route("Cadastro")]
    [ApiController]
    public class manutencaoCategoriaContabilController : ControllerBase
    {
        /// <summary>
        /// One FuncoesGerais exists per controller instance, and it is used only to write the
        /// change log.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Holds the last query result, which only Get assigns.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [Microsoft.AspNetCore.Mvc.HttpGet("manutencaoCategoriaContabil/{Empresa}")]
        public manutencaoCategoriaContabilModels[] Get(int Empresa)
        {
            //Retorna lista de Categoria
            string selectSql = "select * from ctb_categoria_contabil where empresa = " + Empresa.ToString();

            // The rows are expected in Tables[0], and the array below is sized from that row
            // count, so an empresa with no categories yields an empty array.
            dataSet = Conexao.GetInstance().GetData(selectSql);

            manutencaoCategoriaContabilModels[] listaCategoria = new manutencaoCategoriaContabilModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                listaCategoria[i] = new manutencaoCategoriaContabilModels();

                // Columns are converted through ToString and int.Parse, so a null (DBNull gives an
                // empty string) or non-numeric empresa or categoria throws instead of returning a
                // partial list.
                listaCategoria[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["empresa"].ToString());
                listaCategoria[i].categoria = int.Parse(dataSet.Tables[0].Rows[i]["categoria"].ToString());
                listaCategoria[i].descricaoCategoria = dataSet.Tables[0].Rows[i]["des_categoria"].ToString();
            }

            return listaCategoria;
        }

        [Microsoft.AspNetCore.Mvc.HttpPost("manutencaoCategoriaContabil")]
        public void Post(manutencaoCategoriaContabilModels manutencaoCategoria)
        {
            // Single quotes in the description are doubled to keep the SQL literal intact, so
            // D'agua becomes D''agua. A null description turns into null through the ?. operator,
            // concatenates as nothing, and stores an empty literal.
            string insertSql = "insert into ctb_categoria_contabil (empresa, categoria, des_categoria) values (" +
                                manutencaoCategoria.empresa.ToString() + "," +
                                manutencaoCategoria.categoria.ToString() + ",'" +
                                manutencaoCategoria.descricaoCategoria?.Replace("'", "''") + "')";

            Conexao.GetInstance().ManipulasiData(insertSql);
            // The log is written after the insert, with the new model as both the old and new
            // values, and with the key formatted as empresa-categoria, for example 1-5.
            _funcoesGerais.GravaLogAlteracao(manutencaoCategoria.empresa, 1, "I", "CTB_CATEGORIA_CONTABIL",
                $"{manutencaoCategoria.empresa}-{manutencaoCategoria.categoria}", manutencaoCategoria, manutencaoCategoria);
        }

        [Microsoft.AspNetCore.Mvc.HttpPut("manutencaoCategoriaContabil")]
        public void Put(manutencaoCategoriaContabilModels manutencaoCategoria)
        {
            // The current row is read before the update so the log receives the prior values as
            // its first object and the request as its second.
            manutencaoCategoriaContabilModels reg = Conexao.GetInstance().Obter<manutencaoCategoriaContabilModels>($"{CtbCategoriaContabilModulo.GetSelectString()} where EMPRESA = {manutencaoCategoria.empresa} and CATEGORIA = {manutencaoCategoria.categoria}");
            string updateSql = "update ctb_categoria_contabil set des_categoria ='" + manutencaoCategoria.descricaoCategoria?.Replace("'", "''") + "' where empresa = " + manutencaoCategoria.empresa.ToString() + "and categoria = " + manutencaoCategoria.categoria.ToString();

            Conexao.GetInstance().ManipulasiData(updateSql);
            _funcoesGerais.GravaLogAlteracao(manutencaoCategoria.empresa, 1, "A", "CTB_CATEGORIA_CONTABIL",
                $"{manutencaoCategoria.empresa}-{manutencaoCategoria.categoria}", reg, manutencaoCategoria);
        }

        [Microsoft.AspNetCore.Mvc.HttpDelete("manutencaoCategoriaContabil/{empresa}/{categoria}")]
        public void ExcluirTributacao(int empresa, int categoria)
        {
            // The row is fetched before deletion because it cannot be read afterwards, and the
            // same object is then logged as both the old and new values.
            manutencaoCategoriaContabilModels reg = Conexao.GetInstance().Obter<manutencaoCategoriaContabilModels>($"{CtbCategoriaContabilModulo.GetSelectString()} where EMPRESA = {empresa} and CATEGORIA = {categoria}");
            string deleteManutencaoCategorias = "delete from ctb_categoria_contabil " +
                                                "   where empresa = " + empresa.ToString() +
                                                "     and categoria = " + categoria.ToString();



            Conexao.GetInstance().ManipulasiData(deleteManutencaoCategorias);
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CTB_CATEGORIA_CONTABIL",
                $"{empresa}-{categoria}", reg, reg);
        }
    }
}
