/*
 * Reads, writes and deletes rows of the TOY_PROCESSOS table, whose rows are identified by empresa,
 * revenda, processo, process date, file name and tipo. Inserts go through PostToyProcessos. The
 * overload with loose arguments builds a ToyProcessosModel, turning observacao into JSON, then
 * hands it to the model overload. Reads and deletes build literal SQL text instead, with quotes in
 * text values escaped and dates formatted by CNPUtils.DataPSql for the database type given by
 * Conexao.BancoDados. ObterToyProcessoObservacao reads back only the JSON observacao and
 * deserializes it into the caller's type.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using MelveLin.Utils;
using System.Data.Common;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyProcessosModulo
    {

        public void PostToyProcessos(ToyProcessosModel toyProcessos)
        {
            string tipoBanco = Conexao.BancoDados();
            bool oracle = true;

            // The statement is left open after :menu. The observacao placeholder and closing
            // parenthesis are appended further down, once the database type decides the prefix.
            string sqlInsert = $@"insert into TOY_PROCESSOS 
                          (EMPRESA, REVENDA, PROCESSO, DTA_PROCESSO, NOME_ARQUIVO, TIPO, STATUS_COMUNICACAO,
                           STATUS_PROCESSAMENTO, NOME_ARQUIVO_PAI, MENU, OBSERVACAO) values
                          (:empresa, :revenda, :processo, :dtaProcesso, :nomeArquivo, :tipo, :statusComunicacao, 
                           :statusProcessamento, :nomeArquivoPai, :menu";

            sqlInsert = Conexao.GetInstance().MapeiaPropriedadesParaSQL<ToyProcessosModel>(sqlInsert, toyProcessos);

            // Any value other than "SQLSERVER" keeps the Oracle form.
            if (tipoBanco == "SQLSERVER")
                oracle = false;

            // With Oracle the text ends in ",:observacao)", and with SQL Server it ends in
            // ",@observacao)".
            sqlInsert = $"{sqlInsert},{(oracle ? ":" : "@")}observacao)";

            // observacao is passed separately from the mapped SQL under the name "observacao". It
            // must not be null, since ToString is called on it.
            Conexao.GetInstance().GravaDefault(toyProcessos.observacao.ToString(), sqlInsert, "observacao", oracle);
        }

        public void PostToyProcessos(int empresa, int revenda, string processo, DateTime dtaProcesso, string nomeArquivo, string tipo, string statusComunicacao,
                                     string statusProcessamento, object observacao, string nomeArquivoPai, int menu)
        {
            // char.Parse throws unless tipo is exactly one character, such as "E". A null
            // observacao serializes to the text null. NullValueHandling.Ignore drops null
            // properties, so an object with A=1 and B=null becomes {"A":1}.
            var toyProcessos = new ToyProcessosModel()
            {
                empresa = empresa,
                revenda = revenda,
                processo = processo,
                dtaProcesso = dtaProcesso,
                nomeArquivo = nomeArquivo,
                tipo = char.Parse(tipo),
                statusComunicacao = statusComunicacao,
                statusProcessamento = statusProcessamento,
                observacao = JsonConvert.SerializeObject(observacao, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }),
                nomeArquivoPai = nomeArquivoPai,
                menu = menu
            };

            PostToyProcessos(toyProcessos);
        }

        /// <summary>
        /// Deletes only the rows that match all six columns, including file name and tipo.
        /// </summary>
        public void DeleteToyProcessos(int empresa, int revenda, string processo, DateTime dtaProcesso, string nomeArquivo, string tipo)
        {
            string tipoBanco = Conexao.BancoDados();

            string sql = $@"delete from TOY_PROCESSOS 
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and PROCESSO = '{EscaparSql(processo)}'
                               and DTA_PROCESSO = {CNPUtils.DataPSql(dtaProcesso, tipoBanco)}
                               and NOME_ARQUIVO = '{EscaparSql(nomeArquivo)}'
                               and TIPO = '{EscaparSql(tipo)}'";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Deletes every row for this empresa, revenda, process and date, whatever their file name
        /// or tipo.
        /// </summary>
        public void DeleteToyProcessosPorProcessoData(int empresa, int revenda, string processo, DateTime dtaProcesso)
        {
            string tipoBanco = Conexao.BancoDados();

            string sql = $@"delete from TOY_PROCESSOS 
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and PROCESSO = '{EscaparSql(processo)}'
                               and DTA_PROCESSO = {CNPUtils.DataPSql(dtaProcesso, tipoBanco)}";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// tipo defaults to "E". An empty nomeArquivo leaves out the file name filter, so any file
        /// of that process and date can match.
        /// </summary>
        public ToyProcessosModel GetToyProcessos(
            int empresa, int revenda, string processo, DateTime dtaProcesso, string nomeArquivo = "", string tipo = "E")
        {
            string tipoBanco = Conexao.BancoDados();
            string filtroNomeArquivo = "";

            // Only the empty string skips the filter. A null nomeArquivo still adds the condition,
            // and because EscaparSql returns null, it interpolates as NOME_ARQUIVO = ''.
            if (nomeArquivo != "")
            {
                filtroNomeArquivo = "and NOME_ARQUIVO = '" + EscaparSql(nomeArquivo) + "'";
            }

            string sql = $@"select EMPRESA as empresa, 
                                   REVENDA as revenda,
                                   PROCESSO as processo,
                                   DTA_PROCESSO as dtaProcesso,
                                   NOME_ARQUIVO as nomeArquivo,
                                   TIPO as tipo,
                                   STATUS_COMUNICACAO as statusComunicacao,
                                   STATUS_PROCESSAMENTO as statusProcessamento,
                                   OBSERVACAO as observacao,
                                   NOME_ARQUIVO_PAI as nomeArquivoPai,
                                   MENU as menu
                              from TOY_PROCESSOS
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and PROCESSO = '{EscaparSql(processo)}'
                               and DTA_PROCESSO = {CNPUtils.DataPSql(dtaProcesso, tipoBanco)}
                               {filtroNomeArquivo}
                               and TIPO = '{EscaparSql(tipo)}'";

            var toyProcessos = Conexao.GetInstance().Obter<ToyProcessosModel>(sql);

            return toyProcessos;
        }

        public T ObterToyProcessoObservacao<T>(
            int empresa, int revenda, string processo, DateTime dtaProcesso, string nomeArquivo, string tipo)
        {
            string tipoBanco = Conexao.BancoDados();
            string observacao;

            string sql = $@"select OBSERVACAO as observacao
                              from TOY_PROCESSOS
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and PROCESSO = '{EscaparSql(processo)}'
                               and DTA_PROCESSO = {CNPUtils.DataPSql(dtaProcesso, tipoBanco)}
                               and NOME_ARQUIVO = '{EscaparSql(nomeArquivo)}'
                               and TIPO = '{EscaparSql(tipo)}'";

            DataSet dataSetToyProcessos = Conexao.GetInstance().GetData(sql);
            // When no row matches, the empty string is what gets passed to deserialization.
            if (dataSetToyProcessos.Tables[0].Rows.Count > 0)
            {
                // Only the first returned row is read, and its column is found under the alias
                // observacao.
                observacao = dataSetToyProcessos.Tables[0].Rows[0]["observacao"].ToString();
            }
            else
            {
                observacao = "";
            }

            return JsonConvert.DeserializeObject<T>(observacao);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its SQL literal, for example O'Brien
        /// becomes O''Brien. A null input returns null, which interpolates as an empty literal.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return valor?.Replace("'", "''");
        }
    }
}
