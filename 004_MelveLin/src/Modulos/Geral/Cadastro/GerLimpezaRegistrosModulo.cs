using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Modulos.Geral.Cadastro
{
    /// <summary>
    /// Classe para ajudar na limpeza dos registros das tabelas de LOG
    /// </summary>
    public class GerLimpezaRegistrosModulo : BaseModulo
    {
        /// <summary>
        /// Faz a deleção dos logs da tabela GER_LOG_CADASTROS por data específica
        /// </summary>
        public void DeleteLogCadastro(DateTime data, Boolean limiteCredito)
        {
            string binBanco = Conexao.BancoDados();
            // Item rows go first: once the header rows are deleted, the date of an item could no
            // longer be checked.
            string comandoSQL = "delete from GER_LOG_CADASTROS_ITENS where exists (select LOG_CADASTROS from GER_LOG_CADASTROS where LOG_CADASTROS = GER_LOG_CADASTROS_ITENS.LOG_CADASTROS and DTA_ALTERACAO < " + CNPUtils.DataPSql(data, binBanco) + ")";
            if (limiteCredito)
            {
                // The appended text has no leading space and attaches directly after the closing
                // parenthesis. Credit-limit items are kept, and their headers then survive the
                // next delete because they still have items.
                comandoSQL += "and CAMPO not in ('LIMITE_CREDITO')";
            }
            Conexao.GetInstance().ManipulasiData(comandoSQL);

            // Only headers that have no items left are deleted, so headers kept for credit-limit
            // history remain.
            string comandoSQL2 = "delete from GER_LOG_CADASTROS where DTA_ALTERACAO < " + CNPUtils.DataPSql(data, binBanco) + " and not exists (select LOG_CADASTROS from GER_LOG_CADASTROS_ITENS " +
                "where LOG_CADASTROS = GER_LOG_CADASTROS.LOG_CADASTROS)";
            Conexao.GetInstance().ManipulasiData(comandoSQL2);

            // Deleção de registros sem vinculo
            RemoveLogsSemVinculo();
        }

        /// <summary>
        /// Faz a deleção dos logs da tabela GER_LOG_ACESSO_MENU por data específica
        /// </summary>
        public void DeleteAcessoMenu(DateTime data)
        {
            string binBanco = Conexao.BancoDados();
            string comandoSQL = "delete from GER_LOG_ACESSO_MENU where DATAHORA_ACESSO < " + CNPUtils.DataPSql(data, binBanco);
            Conexao.GetInstance().ManipulasiData(comandoSQL);
        }

        /// <summary>
        /// Deleta os logs sem vínculo entre GER_LOG_CADASTROS e GER_LOG_CADASTROS_ITENS
        /// </summary>
        public void RemoveLogsSemVinculo()
        {
            // Lista com os comandos de deleção
            List<string> lstSQL = new List<string>();

            // Deleta registros sem vinculo do LOG_CADASTROS
            lstSQL.Add(@"delete from GER_LOG_CADASTROS_ITENS
                        where not exists(select 1
                                           from GER_LOG_CADASTROS
				                          where LOG_CADASTROS = GER_LOG_CADASTROS_ITENS.LOG_CADASTROS)");
            lstSQL.Add(@"delete from GER_LOG_CADASTROS
                        where not exists(select 1
                                           from GER_LOG_CADASTROS_ITENS
				                          where LOG_CADASTROS = GER_LOG_CADASTROS.LOG_CADASTROS)");

            // Percorre a lista executando cada comando no banco de dados
            foreach (string item in lstSQL)
            {
                DbContext.Execute(item);
            }
        }
    }
}
