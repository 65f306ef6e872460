/*
 * Maintains VEI_FORMACAO rows, the price and financing simulations keyed by SEQUENCIA, and reads
 * them back for a contact. Insert and update build their SQL piece by piece, writing literal NULL
 * for blank optional text fields and a dialect-specific date literal for DTA_FORMACAO. They start
 * a transaction when none is given and finish with rollback or commit through DbContext. New rows
 * are inserted without a proposta. The two Put methods, which go through Conexao rather than
 * DbContext, link a row to a contact and proposta or clear that link. The read methods check a
 * sequence, fetch its contact or one ID column, and list a contact's simulations newest first.
 */
#region Assembly
using MelveLin.Utils;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Utils.CNPComponentes;
#endregion

namespace MelveLin.Veiculo.Modulo
{
    public class VeiFormacaoModulo : BaseModulo
    {
        /// <summary>
        /// Clears PROPOSTA on every simulation of the given empresa, revenda and contato, not just
        /// one row. It runs through Conexao.GetInstance() and takes no transaction argument.
        /// </summary>
        public void PutVeiFormacaoLimparProposta(int Empresa, int Revenda, int Contato)
        {
            try
            {
                string sql = $@" update VEI_FORMACAO set PROPOSTA = null
                                  where EMPRESA = {Empresa}
                                    and REVENDA = {Revenda}
                                    and CONTATO = {Contato}";

                Conexao.GetInstance().ManipulasiData(sql);
            }
            catch (Exception ex)
            {
                // Only the original message is carried into the new exception, after the "Falha ao
                // atualizar VEI_FORMACAO." prefix.
                throw new Exception("Falha ao atualizar VEI_FORMACAO. " + ex.Message);
            }
        }

        /// <summary>
        /// Attaches one simulation, found by SEQUENCIA, to a contact and a proposta in a single
        /// statement. Together with PutVeiFormacaoLimparProposta, this is how PROPOSTA gets set or
        /// cleared here.
        /// </summary>
        public void PutVeiFormacaoProposta(int Sequencia, int Contato, int Proposta)
        {
            try{
                string sql = $@" update VEI_FORMACAO set CONTATO = {Contato},
                                                         PROPOSTA = {Proposta}
                                  where SEQUENCIA = {Sequencia}";

                Conexao.GetInstance().ManipulasiData(sql);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao atualizar VEI_FORMACAO. " + ex.Message);
            }
        }

        public void InserirVeiFormacao(VeiFormacaoModel model, IDbTransaction conexao = null)
        {
            // With no transaction from the caller, one is started through DbContext so the insert
            // below runs inside a transaction either way.
            if (conexao == null)
                conexao = DbContext.BeginTrasaction();

            // Chooses the dialect name that CNPUtils.DataHoraPSql receives when it renders the
            // date.
            string bancoConectado = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // DTA_FORMACAO is not a placeholder. The date text from DataHoraPSql is concatenated
            // into VALUES. PROPOSTA is always the literal NULL, so a new simulation never carries
            // a proposta until a later update sets one.
            var sql = @"INSERT INTO VEI_FORMACAO(SEQUENCIA
                                                         ,CLIENTE
                                                         ,USUARIO
                                                         ,DTA_FORMACAO
                                                         ,EMPRESA
                                                         ,REVENDA
                                                         ,CONTATO
                                                         ,PROPOSTA
                                                         ,VEICULO
                                                         ,MODELO
                                                         ,PACOTE
                                                         ,VAL_MODELO
                                                         ,VAL_PACOTE
                                                         ,VAL_BASE
                                                         ,PER_DESCONTO
                                                         ,VAL_DESCONTO
                                                         ,VAL_FRETE
                                                         ,VAL_SEGURO
                                                         ,PER_ENTRADA
                                                         ,VAL_ENTRADA
                                                         ,SALDO_FINANCIAR
                                                         ,PRAZO
                                                         ,FATOR
                                                         ,VAL_PARCELAS
                                                         ,VAL_RETORNO
                                                         ,ANO_MODELO
                                                         ,NOVO_USADO
                                                         ,TIPO
                                                         ,FINANCEIRA
                                                         ,OBSERVACAO
                                                         ,VAL_OUTROS_RET_FIN
                                                         ,COMISSAO_VENDEDOR_FIN
                                                         ,VAL_RET_TAC_FIN
                                                         ,VAL_PLUS_FIN
                                                         ,VAL_SEGURO_FIN
                                                         ,TAXA_FINANC
                                                         ,TAXA_RETORNO
                                                         ,TABELA_RETORNO
                                                         ,COD_TABELA_FIN
                                                         ,CODIGO
                                                         ,VERIFICADOR
                                                         ,OBSERVACAO_INTERNA
                                                         ,SEM_VEICULO
                                                         ,VAL_BONUS
                                                         ,ID_CREDLINE
                                                         ,ID_BANCOVW
                                                         ,COD_SPF_BANCOVW)
                                                 VALUES (:Sequencia,
                                                          :Cliente,
                                                          :Usuario,
                                                          " + CNPUtils.DataHoraPSql(model.DtaFormacao, bancoConectado) + @",
                                                          :Empresa,
                                                          :Revenda,
                                                          :Contato,
                                                          NULL, ";

            // Each optional text field becomes the literal NULL when null or empty, so an empty
            // string is stored as NULL rather than ''. For example, Veiculo = "" appends " NULL,
            // ", while Veiculo = "ABC" appends " :Veiculo, ". These fragments must stay in the
            // same order as the column list above.
            sql += (string.IsNullOrEmpty(model.Veiculo) ? " NULL, " : " :Veiculo, ");
            sql += (string.IsNullOrEmpty(model.Modelo) ? " NULL, " : " :Modelo, ");
            sql += (string.IsNullOrEmpty(model.Pacote) ? " NULL, " : " :Pacote, ");

            // Every fragment ends with ", " because the next one supplies the following value.
            // Only the final fragment closes the list with ")".
            sql += @" :ValModelo,
                            :ValPacote,
                            :ValBase,
                            :PerDesconto,
                            :ValDesconto,
                            :ValFrete,
                            :ValSeguro,
                            :PerEntrada,
                            :ValEntrada,
                            :SaldoFinanciar,
                            :Prazo,
                            :Fator,
                            :ValParcelas,
                            :ValRetorno,
                            :AnoModelo,
                            :NovoUsado,
                            :Tipo,
                            :Financeira, ";

            // OBSERVACAO takes the same null-or-empty rule and sits right after FINANCEIRA in the
            // column order.
            sql += (string.IsNullOrEmpty(model.Observacao) ? " NULL, " : " :Observacao, ");

            sql += @" :ValOutrosRetFin,
                            :ComissaoVendedorFin,
                            :ValRetTacFin,
                            :ValPlusFin,
                            :ValSeguroFin,
                            :TaxaFinanc,
                            :TaxaRetorno,
                            :TabelaRetorno,
                            :CodTabelaFin,
                            :Codigo,
                            :Verificador, ";

            // OBSERVACAO_INTERNA is checked the same way, between VERIFICADOR and SEM_VEICULO.
            sql += (string.IsNullOrEmpty(model.ObservacaoInterna) ? " NULL, " : " :ObservacaoInterna, ");

            sql += @" :SemVeiculo,
                            :ValBonus, ";

            // IdCredline and IdBancovw use the same rule. CodSpfBancovw is always bound, even when
            // empty.
            sql += (string.IsNullOrEmpty(model.IdCredline) ? " NULL, " : " :IdCredline, ");
            sql += (string.IsNullOrEmpty(model.IdBancovw) ? " NULL, " : " :IdBancovw, ");
            sql += " :CodSpfBancovw)";

            try
            {
                // The anonymous object carries every value the SQL might reference. DtaFormacao
                // and Proposta are absent because the statement has no placeholder for them.
                // Properties such as Veiculo stay in the object even when their slot was written
                // as NULL.
                DbContext.Execute(sql, new
                {
                    model.Sequencia,
                    model.Cliente,
                    model.Usuario,
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.ValModelo,
                    model.ValPacote,
                    model.ValBase,
                    model.PerDesconto,
                    model.ValDesconto,
                    model.ValFrete,
                    model.ValSeguro,
                    model.PerEntrada,
                    model.ValEntrada,
                    model.SaldoFinanciar,
                    model.Prazo,
                    model.Fator,
                    model.ValParcelas,
                    model.ValRetorno,
                    model.AnoModelo,
                    model.Financeira,
                    model.ValOutrosRetFin,
                    model.ComissaoVendedorFin,
                    model.ValRetTacFin,
                    model.ValPlusFin,
                    model.ValSeguroFin,
                    model.TaxaFinanc,
                    model.TaxaRetorno,
                    model.TabelaRetorno,
                    model.CodTabelaFin,
                    model.Codigo,
                    model.Verificador,
                    model.ValBonus,
                    model.CodSpfBancovw,
                    model.Tipo,
                    model.Veiculo,
                    model.Modelo,
                    model.Pacote,
                    model.NovoUsado,
                    model.Observacao,
                    model.ObservacaoInterna,
                    model.SemVeiculo,
                    model.IdCredline,
                    model.IdBancovw
                }, conexao);
            }
            catch (Exception)
            {
                // On any failure the DbContext transaction is rolled back and the same exception
                // is rethrown with "throw;".
                DbContext.RollbackTransaction();
                throw;
            }

            // Reached only when the insert succeeded. The commit goes through DbContext whether
            // the transaction came from the caller or from BeginTrasaction above.
            DbContext.CommitTransaction();
        }

        /// <summary>
        /// Rewrites every column of the row whose SEQUENCIA matches, using the same fragment scheme
        /// as the insert. Unlike the insert, PROPOSTA is bound from the model, so an update can set
        /// or replace it.
        /// </summary>
        public void AtualizaVeiFormacao(VeiFormacaoModel model, IDbTransaction conexao = null)
        {
            if (conexao == null)
                conexao = DbContext.BeginTrasaction();

            string bancoConectado = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // SEQUENCIA is also assigned :Sequencia, the same value used in WHERE, so the key
            // itself never changes. DTA_FORMACAO again takes the rendered date text rather than a
            // parameter.
            var sql = @"UPDATE VEI_FORMACAO SET SEQUENCIA = :Sequencia,
                                                         CLIENTE = :Cliente,
                                                         USUARIO = :Usuario,
                                                         DTA_FORMACAO = " + CNPUtils.DataHoraPSql(model.DtaFormacao, bancoConectado) + @",
                                                         EMPRESA = :Empresa,
                                                         REVENDA = :Revenda,
                                                         CONTATO = :Contato,
                                                         PROPOSTA = :Proposta, ";

            // A null or empty optional field is written as NULL, so an update with a blank Veiculo
            // clears any vehicle stored before.
            sql += (string.IsNullOrEmpty(model.Veiculo) ? " VEICULO = NULL, " : " VEICULO = :Veiculo, ");
            sql += (string.IsNullOrEmpty(model.Modelo) ? " MODELO = NULL, " : " MODELO = :Modelo, ");
            sql += (string.IsNullOrEmpty(model.Pacote) ? " PACOTE = NULL, " : " PACOTE = :Pacote, ");

            sql += @" VAL_MODELO = :ValModelo,
                            VAL_PACOTE = :ValPacote,
                            VAL_BASE = :ValBase,
                            PER_DESCONTO = :PerDesconto,
                            VAL_DESCONTO = :ValDesconto,
                            VAL_FRETE = :ValFrete,
                            VAL_SEGURO = :ValSeguro,
                            PER_ENTRADA = :PerEntrada,
                            VAL_ENTRADA = :ValEntrada,
                            SALDO_FINANCIAR = :SaldoFinanciar,
                            PRAZO = :Prazo,
                            FATOR = :Fator,
                            VAL_PARCELAS = :ValParcelas,
                            VAL_RETORNO = :ValRetorno,
                            ANO_MODELO = :AnoModelo,
                            NOVO_USADO = :NovoUsado,
                            TIPO = :Tipo,
                            FINANCEIRA = :Financeira, ";

            sql += (string.IsNullOrEmpty(model.Observacao) ? " OBSERVACAO = NULL, " : " OBSERVACAO = :Observacao, ");

            sql += @" VAL_OUTROS_RET_FIN = :ValOutrosRetFin,
                            COMISSAO_VENDEDOR_FIN = :ComissaoVendedorFin,
                            VAL_RET_TAC_FIN = :ValRetTacFin,
                            VAL_PLUS_FIN = :ValPlusFin,
                            VAL_SEGURO_FIN = :ValSeguroFin,
                            TAXA_FINANC = :TaxaFinanc,
                            TAXA_RETORNO = :TaxaRetorno,
                            TABELA_RETORNO = :TabelaRetorno,
                            COD_TABELA_FIN = :CodTabelaFin,
                            CODIGO = :Codigo,
                            VERIFICADOR = :Verificador, ";

            sql += (string.IsNullOrEmpty(model.ObservacaoInterna) ? " OBSERVACAO_INTERNA = NULL, " : " OBSERVACAO_INTERNA = :ObservacaoInterna, ");

            sql += @" SEM_VEICULO = :SemVeiculo,
                            VAL_BONUS = :ValBonus, ";

            sql += (string.IsNullOrEmpty(model.IdCredline) ? " ID_CREDLINE = NULL, " : " ID_CREDLINE = :IdCredline, ");
            sql += (string.IsNullOrEmpty(model.IdBancovw) ? " ID_BANCOVW = NULL, " : " ID_BANCOVW = :IdBancovw, ");

            // The closing fragment has no trailing comma and carries the WHERE. A SEQUENCIA with
            // no match updates nothing and raises no error.
            sql += @" COD_SPF_BANCOVW = :CodSpfBancovw
                      WHERE SEQUENCIA = :Sequencia";

            try
            {
                // Same values as the insert, plus Proposta, which the SET list references.
                DbContext.Execute(sql, new
                {
                    model.Sequencia,
                    model.Cliente,
                    model.Usuario,
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.Proposta,
                    model.ValModelo,
                    model.ValPacote,
                    model.ValBase,
                    model.PerDesconto,
                    model.ValDesconto,
                    model.ValFrete,
                    model.ValSeguro,
                    model.PerEntrada,
                    model.ValEntrada,
                    model.SaldoFinanciar,
                    model.Prazo,
                    model.Fator,
                    model.ValParcelas,
                    model.ValRetorno,
                    model.AnoModelo,
                    model.Financeira,
                    model.ValOutrosRetFin,
                    model.ComissaoVendedorFin,
                    model.ValRetTacFin,
                    model.ValPlusFin,
                    model.ValSeguroFin,
                    model.TaxaFinanc,
                    model.TaxaRetorno,
                    model.TabelaRetorno,
                    model.CodTabelaFin,
                    model.Codigo,
                    model.Verificador,
                    model.ValBonus,
                    model.CodSpfBancovw,
                    model.Tipo,
                    model.Veiculo,
                    model.Modelo,
                    model.Pacote,
                    model.NovoUsado,
                    model.Observacao,
                    model.ObservacaoInterna,
                    model.SemVeiculo,
                    model.IdCredline,
                    model.IdBancovw
                }, conexao);
            }
            catch(Exception ex)
            {
                // Rolls back through DbContext before the exception is passed on to the caller.
                DbContext.RollbackTransaction();
                throw ex;
            }

            // As in the insert, the commit is issued whether or not the caller supplied the
            // transaction.
            DbContext.CommitTransaction();
        }

        /// <summary>
        /// Selects SEQUENCIA by itself, so the value only shows whether a row with that key is
        /// present, not anything about its contents.
        /// </summary>
        public int? VerificaSequencia(int sequencia)
        {
            var sql = @"SELECT
                             SEQUENCIA
                           FROM
                             VEI_FORMACAO
                           WHERE
                             SEQUENCIA = :sequencia";

            return DbContext.ObterScalar<int?>(sql, new { sequencia = sequencia });
        }

        /// <summary>
        /// Returns CONTATO as a nullable long, so a simulation with no contact is not confused with
        /// contact 0.
        /// </summary>
        public long? RetornaContato(int sequencia)
        {
            var sql = @"SELECT
                             CONTATO
                           FROM
                             VEI_FORMACAO
                           WHERE
                             SEQUENCIA = :sequencia";

            return DbContext.ObterScalar<long?>(sql, new { sequencia = sequencia });
        }

        public List<InicializaAbaFormacaoPrecoContatosInteresseModel> InicializaAbaFormacaoPrecoContatosInteresse(int empresa, int revenda, long contato)
        {
            // ValTotal treats a missing amount as zero: VAL_ENTRADA null and SALDO_FINANCIAR 30000
            // give 30000. The inner join on GER_USUARIO drops simulations whose USUARIO has no
            // user row. The left joins keep rows with no financeira or model, leaving
            // NomeFinanceira or DescricaoModelo null. Rows are listed newest first.
            string sql = @"
        select 
            F.DTA_FORMACAO as DataFormacao,
            F.VEICULO as Veiculo,
            F.MODELO as Modelo,
            M.DES_MODELO as DescricaoModelo,
            coalesce(F.VAL_ENTRADA, 0) + coalesce(F.SALDO_FINANCIAR, 0) as ValTotal,
            F.PROPOSTA as Proposta,
            I.NOME as NomeFinanceira,
            U.LOGIN as Usuario
        from VEI_FORMACAO F
        inner join GER_USUARIO U on U.USUARIO = F.USUARIO
        left outer join FAT_CLIENTE I on I.CLIENTE = F.FINANCEIRA
        left outer join VEI_MODELO M on M.EMPRESA = F.EMPRESA and M.MODELO = F.MODELO
        where F.EMPRESA = :empresa
            and F.REVENDA = :revenda
            and F.CONTATO = :contato
        order by F.DTA_FORMACAO desc";

            return DbContext.ObterLista<InicializaAbaFormacaoPrecoContatosInteresseModel>(sql,new { empresa = empresa, revenda = revenda, contato = contato });
        }
        public string ObterIdBancoVW(int sequencia)
        {
            // Reads the single ID_BANCOVW column for one SEQUENCIA as text through
            // DbContext.Obter.
            return DbContext.Obter<string>("SELECT ID_BANCOVW FROM VEI_FORMACAO WHERE SEQUENCIA = :sequencia", new { sequencia = sequencia });
        }
    }
}
