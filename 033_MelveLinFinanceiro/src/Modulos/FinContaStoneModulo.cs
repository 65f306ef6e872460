/*
 * Reads and writes FIN_CONTA_OPENBANKING, which holds each open-banking account's bank, consent,
 * default group, transaction and origin codes and its DDA settings, keyed by Empresa, Revenda and
 * ACCOUNT_ID. Lookups map columns onto FinContaStoneModel through SQL aliases, while inserts and
 * updates bind model properties to colon-named parameters. Some statements filter on ACCOUNT_ID
 * alone, so they reach the account whatever its Empresa and Revenda. The Seleciona methods build
 * SelRegistro pickers of code and description over the bank, group, transaction and origin tables
 * for one Empresa and Revenda.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Financeiro.Modulos
{
    public class FinContaStoneModulo : BaseModulo
    {
        /// <summary>
        /// Matches the full key of Empresa, Revenda and ACCOUNT_ID. This query and the one below do
        /// not select GRUPO_PADRAO_ADIANTAMENTO or TRANSACAO_PADRAO_ADIANTAMENTO, so those
        /// properties are not filled by them. BuscaListaContasStone does fill them.
        /// </summary>
        public FinContaStoneModel BuscaContaStone(int Empresa, int Revenda, string AccountId)
        {
            string sql = @"SELECT EMPRESA AS Empresa, 
                            REVENDA AS Revenda,
                            ACCOUNT_ID as AccountId, 
                            BANCO as Banco,
                            CONSENTIMENTO as Consentimento,
                            TRANSACAO_PADRAO as TransacaoPadrao,
                            GRUPO_PADRAO as GrupoPadrao,
                            GRUPO_PADRAO_BOLETO as GrupoPadraoBoleto,
                            TRANSACAO_PADRAO_BOLETO as TransacaoPadraoBoleto,
                            ORIGEM_ADIANTAMENTO_PADRAO AS OrigemAdiantamento,
                            CADASTRAR_CONTA_DDA AS CadastrarContaDDA,
                            SITUACAO_DDA AS SituacaoDDA,
                            INTEGRAR_COD_BARRAS_AUTOMATICO AS IntegrarCodBarrasAutomatico
                                FROM FIN_CONTA_OPENBANKING
                                WHERE ACCOUNT_ID = :AccountId
                                AND EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            // Obter fills FinContaStoneModel through the AS aliases, so each alias has to equal a
            // property name for that value to arrive.
            return DbContext.Obter<FinContaStoneModel>(sql, new { AccountId, Empresa, Revenda});

        }

        /// <summary>
        /// Filters on ACCOUNT_ID only, so the account is found without knowing its Empresa and
        /// Revenda, which come back on the returned model.
        /// </summary>
        public FinContaStoneModel BuscaContaStone(string AccountId)
        {
            string sql = @"SELECT EMPRESA AS Empresa, 
                            REVENDA AS Revenda,
                            ACCOUNT_ID as AccountId, 
                            BANCO as Banco,
                            CONSENTIMENTO as Consentimento,
                            TRANSACAO_PADRAO as TransacaoPadrao,
                            GRUPO_PADRAO as GrupoPadrao,
                            GRUPO_PADRAO_BOLETO as GrupoPadraoBoleto,
                            TRANSACAO_PADRAO_BOLETO as TransacaoPadraoBoleto,
                            ORIGEM_ADIANTAMENTO_PADRAO AS OrigemAdiantamento,
                            CADASTRAR_CONTA_DDA AS CadastrarContaDDA,
                            SITUACAO_DDA AS SituacaoDDA,
                            INTEGRAR_COD_BARRAS_AUTOMATICO AS IntegrarCodBarrasAutomatico
                                FROM FIN_CONTA_OPENBANKING
                                WHERE ACCOUNT_ID = :AccountId";

            return DbContext.Obter<FinContaStoneModel>(sql, new { AccountId });

        }

        /// <summary>
        /// Returns every account of one Empresa and Revenda, including the advance group and
        /// transaction columns that the single-row lookups leave out.
        /// </summary>
        public List<FinContaStoneModel> BuscaListaContasStone(int Empresa, int Revenda)
        {
            string sql = @"SELECT EMPRESA AS Empresa, 
                            REVENDA AS Revenda, 
                            ACCOUNT_ID as AccountId, 
                            BANCO as Banco,
                            CONSENTIMENTO as Consentimento,
                            TRANSACAO_PADRAO as TransacaoPadrao,
                            GRUPO_PADRAO as GrupoPadrao,
                            GRUPO_PADRAO_BOLETO as GrupoPadraoBoleto,
                            TRANSACAO_PADRAO_BOLETO as TransacaoPadraoBoleto,
                            ORIGEM_ADIANTAMENTO_PADRAO AS OrigemAdiantamento,
                            GRUPO_PADRAO_ADIANTAMENTO as GrupoPadraoAdiantamento,
                            TRANSACAO_PADRAO_ADIANTAMENTO as TransacaoPadraoAdiantamento,
                            CADASTRAR_CONTA_DDA AS CadastrarContaDDA,
                            SITUACAO_DDA AS SituacaoDDA,
                            INTEGRAR_COD_BARRAS_AUTOMATICO AS IntegrarCodBarrasAutomatico
                                FROM FIN_CONTA_OPENBANKING
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda";

            return DbContext.ObterLista<FinContaStoneModel>(sql, new {Empresa, Revenda });
        }

        /// <summary>
        /// Uses the same column list as above but has no WHERE clause, so it returns the accounts
        /// of every Empresa and Revenda, and no parameters are bound.
        /// </summary>
        public List<FinContaStoneModel> BuscaListaContasStone()
        {
            string sql = @"SELECT EMPRESA AS Empresa, 
                            REVENDA AS Revenda, 
                            ACCOUNT_ID as AccountId, 
                            BANCO as Banco,
                            CONSENTIMENTO as Consentimento,
                            TRANSACAO_PADRAO as TransacaoPadrao,
                            GRUPO_PADRAO as GrupoPadrao,
                            GRUPO_PADRAO_BOLETO as GrupoPadraoBoleto,
                            TRANSACAO_PADRAO_BOLETO as TransacaoPadraoBoleto,
                            ORIGEM_ADIANTAMENTO_PADRAO AS OrigemAdiantamento,
                            GRUPO_PADRAO_ADIANTAMENTO as GrupoPadraoAdiantamento,
                            TRANSACAO_PADRAO_ADIANTAMENTO as TransacaoPadraoAdiantamento,
                            CADASTRAR_CONTA_DDA AS CadastrarContaDDA,
                            SITUACAO_DDA AS SituacaoDDA,
                            INTEGRAR_COD_BARRAS_AUTOMATICO AS IntegrarCodBarrasAutomatico
                                FROM FIN_CONTA_OPENBANKING";

            return DbContext.ObterLista<FinContaStoneModel>(sql, null, null, true, null, null, true);
        }

        /// <summary>
        /// Always sets SITUACAO_DDA and appends each optional column only when its argument is
        /// non-empty, so null or "" leaves the stored value as it is rather than clearing it. The
        /// row is chosen by ACCOUNT_ID alone, so every row with that account id is updated.
        /// </summary>
        public int AtualizaDDAContaStone(string accountId, string situacao, string integrarCodBarrasAutomatico = null, string cadastrarContaDDA = null){
            string sql = @"UPDATE FIN_CONTA_OPENBANKING SET
                                   SITUACAO_DDA = :situacao";
            if(!string.IsNullOrEmpty(integrarCodBarrasAutomatico))
            {
                sql += ", INTEGRAR_COD_BARRAS_AUTOMATICO = :integrarCodBarrasAutomatico";
            }
            // For example, if only cadastrarContaDDA is given, the statement becomes SET
            // SITUACAO_DDA = :situacao, CADASTRAR_CONTA_DDA = :cadastrarContaDDA WHERE ACCOUNT_ID
            // = :accountId.
            if (!string.IsNullOrEmpty(cadastrarContaDDA))
            {
                sql += ", CADASTRAR_CONTA_DDA = :cadastrarContaDDA";
            }
            // The WHERE clause is appended last so it follows whichever SET items were added. Each
            // optional item starts with a comma because SITUACAO_DDA always comes first.
            sql += " WHERE ACCOUNT_ID = :accountId";

            return DbContext.Execute(sql, new { integrarCodBarrasAutomatico, situacao, cadastrarContaDDA, accountId });
        }

        /// <summary>
        /// Binds every column from the property of the same name on Payload, except
        /// ORIGEM_ADIANTAMENTO_PADRAO, which takes OrigemAdiantamento. The whole model, key
        /// included, is written as given.
        /// </summary>
        public int InsereConta(FinContaStoneModel Payload)
        {
            string sql = @"INSERT INTO FIN_CONTA_OPENBANKING 
                                (EMPRESA, REVENDA, ACCOUNT_ID, BANCO, CONSENTIMENTO, TRANSACAO_PADRAO, GRUPO_PADRAO, TRANSACAO_PADRAO_BOLETO, GRUPO_PADRAO_BOLETO, ORIGEM_ADIANTAMENTO_PADRAO, GRUPO_PADRAO_ADIANTAMENTO, TRANSACAO_PADRAO_ADIANTAMENTO, CADASTRAR_CONTA_DDA, INTEGRAR_COD_BARRAS_AUTOMATICO, SITUACAO_DDA)
                            VALUES                                
								(:Empresa, :Revenda, :AccountId, :Banco, :Consentimento, :TransacaoPadrao, :GrupoPadrao, :TransacaoPadraoBoleto, :GrupoPadraoBoleto, :OrigemAdiantamento, :GrupoPadraoAdiantamento, :TransacaoPadraoAdiantamento, :CadastrarContaDDA, :IntegrarCodBarrasAutomatico, :SituacaoDDA)";

            return DbContext.Execute(sql, Payload);
        }

        /// <summary>
        /// The row key comes from the Empresa, Revenda and accountId arguments, not from Payload,
        /// so any key values on Payload are ignored and this method cannot move an account to
        /// another key. Every non-key column is overwritten with the Payload value, nulls included.
        /// </summary>
        public int AtualizaConta(int Empresa, int Revenda, string accountId, FinContaStoneModel Payload)
        {
            string sql = @"UPDATE FIN_CONTA_OPENBANKING
                                SET BANCO = :Banco,
                                CONSENTIMENTO = :Consentimento,
                                TRANSACAO_PADRAO = :TransacaoPadrao,
                                GRUPO_PADRAO = :GrupoPadrao,
                                TRANSACAO_PADRAO_BOLETO = :TransacaoPadraoBoleto,
                                GRUPO_PADRAO_BOLETO = :GrupoPadraoBoleto,
                                ORIGEM_ADIANTAMENTO_PADRAO = :OrigemAdiantamento,
                                GRUPO_PADRAO_ADIANTAMENTO = :GrupoPadraoAdiantamento,
                                TRANSACAO_PADRAO_ADIANTAMENTO = :TransacaoPadraoAdiantamento,
                                CADASTRAR_CONTA_DDA = :CadastrarContaDDA,
                                SITUACAO_DDA = :SituacaoDDA,
                                INTEGRAR_COD_BARRAS_AUTOMATICO = :IntegrarCodBarrasAutomatico
                                WHERE ACCOUNT_ID = :accountId
                                AND EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            // Places the Payload properties beside the separate key arguments so that each
            // placeholder, including :accountId, has a member with a matching name.
            return DbContext.Execute(sql, new { Empresa, Revenda, accountId, Payload.Banco, Payload.Consentimento, Payload.TransacaoPadrao, Payload.GrupoPadrao, Payload.GrupoPadraoBoleto, Payload.TransacaoPadraoBoleto, Payload.OrigemAdiantamento, Payload.GrupoPadraoAdiantamento, Payload.TransacaoPadraoAdiantamento, Payload.CadastrarContaDDA, Payload.SituacaoDDA, Payload.IntegrarCodBarrasAutomatico});
        }

        /// <summary>
        /// Deletes by the full key. Passing a transaction lets the delete join a unit of work that
        /// the caller runs.
        /// </summary>
        public int DeletaConta(int Empresa, int Revenda, string accountId, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM FIN_CONTA_OPENBANKING
                                WHERE ACCOUNT_ID = :accountId
                                AND EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            return DbContext.Execute(sql, new { accountId, Empresa, Revenda }, transaction);
        }

        /// <summary>
        /// Builds a single-choice picker over FIN_BANCO for one Empresa and Revenda, with code and
        /// description columns, and calls execute() before returning it. The two ints are written
        /// straight into the SQL text rather than bound as parameters.
        /// </summary>
        public SelRegistro SelecionaBanco(int empresa, int revenda)
        {
            SelRegistro o = new SelRegistro();
            o.fChaveTipoString = false;
            o.fSeparadorCampo = ".";
            o.fCampoChave = "Cód." + ";" + "Descrição";
            o.Colunas = new string[] { "Cód.", "Descrição" };
            string sql = $@"SELECT BANCO, DES_BANCO
                        FROM FIN_BANCO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";
            if (DbContext.IsOracle())
            {
                sql = sql.Replace("+", "||");
            }
            o.fCommandText = sql;
            o.fIndice = 0;
            o.fMultiplaEscolha = false;
            o.execute();
            return o;
        }

        /// <summary>
        /// Same picker set-up as SelecionaBanco, listing GRUPO and DES_GRUPO from FIN_GRUPO for the
        /// given Empresa and Revenda.
        /// </summary>
        public SelRegistro SelecionaGrupo(int empresa, int revenda)
        {
            SelRegistro o = new SelRegistro();
            o.fChaveTipoString = false;
            o.fSeparadorCampo = ".";
            o.fCampoChave = "Cód." + ";" + "Descrição";
            o.Colunas = new string[] { "Cód.", "Descrição" };
            string sql = $@"SELECT GRUPO, DES_GRUPO
                        FROM FIN_GRUPO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";
            o.fCommandText = sql;
            o.fIndice = 0;
            o.fMultiplaEscolha = false;
            o.execute();
            return o;
        }

        /// <summary>
        /// Same picker set-up, listing TRANSACAO and DES_TRANSACAO from FIN_TRANSACAO.
        /// </summary>
        public SelRegistro SelecionaTransacao(int empresa, int revenda)
        {
            SelRegistro o = new SelRegistro();
            o.fChaveTipoString = false;
            o.fSeparadorCampo = ".";
            o.fCampoChave = "Cód." + ";" + "Descrição";
            o.Colunas = new string[] { "Cód.", "Descrição" };
            string sql = $@"SELECT TRANSACAO, DES_TRANSACAO
                        FROM FIN_TRANSACAO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";
            o.fCommandText = sql;
            o.fIndice = 0;
            o.fMultiplaEscolha = false;
            o.execute();
            return o;
        }

        /// <summary>
        /// Same picker set-up, listing ORIGEM and DES_ORIGEM from FIN_ORIGEM.
        /// </summary>
        public SelRegistro SelecionaOrigem(int empresa, int revenda)
        {
            SelRegistro o = new SelRegistro();
            o.fChaveTipoString = false;
            o.fSeparadorCampo = ".";
            o.fCampoChave = "Cód." + ";" + "Descrição";
            o.Colunas = new string[] { "Cód.", "Descrição" };
            string sql = $@"SELECT ORIGEM, DES_ORIGEM FROM FIN_ORIGEM WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";
            o.fCommandText = sql;
            o.fIndice = 0;
            o.fMultiplaEscolha = false;
            o.execute();
            return o;
        }
    }
}
