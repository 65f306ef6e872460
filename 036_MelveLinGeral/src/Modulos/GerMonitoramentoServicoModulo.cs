/*
 * Keeps a status row for each service identification in GER_MONITORAMENTO_SERVICO, holding the
 * last run time, the result and an optional error. GravaLog deletes the earlier rows for an
 * identification and then inserts a fresh one stamped with the current time. Every query in this
 * class passes an internal-execution flag of true to DbContext.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Geral.Modulos
{
    public class GerMonitoramentoServicoModulo : BaseModulo, IGerMonitoramentoServicoModulo
    {
        public List<GerMonitoramentoServicoModel> GetMonitoramentoServico()
        {
            var sql = @"select IDENTIFICACAO  as  Identificacao,
                                         DTA_ULTIMA_EXECUCAO  as  DtaUltimaExecucao,
                                         RESULTADO  as  Resultado,
                                         ERRO  as  Erro
                                  from GER_MONITORAMENTO_SERVICO ";
            return DbContext.ObterLista<GerMonitoramentoServicoModel>(sql, internalExec: true);
        }

        public DateTime GetDtaUltimaExecucao(string service)
        {
            // The positional nulls fill the optional arguments before the final true, which is the
            // same internal-execution flag the other calls pass by name.
            return DbContext.ExecuteScalar<DateTime>("select DTA_ULTIMA_EXECUCAO from GER_MONITORAMENTO_SERVICO where IDENTIFICACAO = :service ", new { service }, null, null, null, true);
        }

        public void PostMonitoramentoServico(GerMonitoramentoServicoModel model)
        {

            string strSQL = @"insert into GER_MONITORAMENTO_SERVICO
                                 (IDENTIFICACAO, DTA_ULTIMA_EXECUCAO, RESULTADO, ERRO)
                                values
                                 (:Identificacao, :DtaUltimaExecucao, :Resultado, :Erro)";

            DbContext.Execute(strSQL, model, internalExec: true);
        }

        /// <summary>
        /// Deleting before inserting leaves one row per identification, as long as all writes go
        /// through this method.
        /// </summary>
        public void GravaLog(string Identificacao, string Resultado, string Erro)
        {
            DeletaAnteriores(Identificacao);

            var model = new GerMonitoramentoServicoModel();
            model.Identificacao = Identificacao;
            model.Resultado = Resultado;
            model.DtaUltimaExecucao = DateTime.Now;
            // A null or empty Erro leaves model.Erro unset. Otherwise the text is cleaned and cut
            // down to at most 4000 characters.
            if (!string.IsNullOrEmpty(Erro))
            {
                Erro = FormataString(Erro, 4000);
                model.Erro = Erro;
            }

            PostMonitoramentoServico(model);
        }

        private void DeletaAnteriores(string identificacao)
        {
            string strSQL = @"delete from GER_MONITORAMENTO_SERVICO
                                 where IDENTIFICACAO = :identificacao ";

            DbContext.Execute(strSQL, new { identificacao }, internalExec: true);
        }

        /// <summary>
        /// Removes every single quote and colon, then truncates to tamanhoMax characters, so
        /// "a:b'c" becomes "abc". Removal happens first, so the length limit applies to the cleaned
        /// text.
        /// </summary>
        private static string FormataString(string s, int tamanhoMax)
        {
            var res = s.Replace("'", "");
            res = res.Replace(":", "");
            if (res.Length > tamanhoMax)
            {
                res = res.Substring(0, tamanhoMax);
            }
            return res;
        }
    }
}
