/*
 * Reads and maintains VEI_MODELO_EDICAO rows, which are keyed by company, model, edition and model
 * year, and prices an edition together with its paint surcharge. Saving goes through
 * SalvarModeloEdicao. It opens or joins a transaction, rejects a duplicate key, calls
 * InsertModeloEdicao or UpdateModeloEdicao, and then commits or rolls back. ExcluirModeloEdicao
 * runs its own transaction and ends it through RollbackTransaction or
 * CommitTransactionCloseConnecttion. The lookup helpers return typed lists through DbContext or
 * fill SelRegistro pickers. ObterDescricaoLANRERIA reads a billing type description from a table
 * chosen by brand.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModeloEdicaoModulo : BaseModulo
    {
        /// <summary>
        /// Its ValidaParametro and ValidaParametroOrigem calls check the key arguments before the
        /// queries below run.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new();

        /// <summary>
        /// strEmpresa, strModelo and strModeloExistente are the messages thrown below with status
        /// 412.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strModelo = "Nenhum modelo informado!";
        private const string strEdicao = "Nenhuma edição informada!";
        private const string strAnoModelo = "Nenhum ano do modelo informado!";
        private const string strModeloExistente = "Já existe modelo com esta informações!!!!";
        private const string strModeloNaoAlterado = "Nenhum dado no modelo alterado!!!!";

        /// <summary>
        /// Returns the edition's public price plus the paint surcharge for tipoPintura, or 0 when
        /// no row matches. Only the first returned row is read. If edicao is null or anoModelo is 0
        /// or less, that filter is dropped, and whichever matching edition comes first is priced.
        /// </summary>
        public decimal BuscaValorEdicao(int empresa, string modelo, char? tipoPintura, char? edicao, int anoModelo)
        {
            try
            {
                decimal result = 0;

                // Each paint value falls back from the edition to the model and then to 0, so the
                // three VAL_PINTURA columns are never null. Example: PRECO_PUBLICO is 50000,
                // tipoPintura is 'M', the edition's VAL_PINTURA_M is null and the model's is 1200.
                // VAL_PINTURA_M1 becomes 1200 and the method returns 51200.
                var sql = $@"select E.PRECO_PUBLICO,
                                       coalesce(E.VAL_PINTURA_M, M.VAL_PINTURA_M,0 ) VAL_PINTURA_M1,
                                       coalesce(E.VAL_PINTURA_P, M.VAL_PINTURA_P,0) VAL_PINTURA_P1,
                                       coalesce(E.VAL_PINTURA_E, M.VAL_PINTURA_E,0) VAL_PINTURA_E1
                                  from VEI_MODELO_EDICAO E,
                                       VEI_MODELO M
                                 where E.EMPRESA = M.EMPRESA
                                   and E.MODELO = M.MODELO
                                   and E.EMPRESA = {empresa}
                                   and E.MODELO = '{modelo?.Replace("'", "''")}'
                                   {(edicao.HasValue ? $" and E.EDICAO = '{edicao}'" : "")}
                                   {(anoModelo > 0 ? $" and E.ANO_MODELO = {anoModelo}" : "")}
                                 order by E.MODELO";
                DataSet oTabela = Conexao.GetInstance().GetData(sql, null, false);
                if (oTabela.Tables[0].Rows.Count > 0)
                {

                    // A null PRECO_PUBLICO arrives as DBNull, whose text is empty. The price then
                    // stays 0, and a paint value can still be added.
                    if (!string.IsNullOrEmpty(oTabela.Tables[0].Rows[0]["PRECO_PUBLICO"].ToString()))
                    {
                        result = oTabela.Tables[0].Rows[0]["PRECO_PUBLICO"].ToString().ToDecimal();
                    }

                    if (tipoPintura.HasValue && tipoPintura.HasValue)
                    {
                        // Only the codes 'M', 'P' and 'E' add a surcharge; any other code leaves
                        // the bare price.
                        switch (tipoPintura)
                        {
                            case 'M':
                                if (!string.IsNullOrEmpty(oTabela.Tables[0].Rows[0]["VAL_PINTURA_M1"].ToString()))
                                {
                                    result += oTabela.Tables[0].Rows[0]["VAL_PINTURA_M1"].ToString().ToDecimal();
                                }
                                break;
                            case 'P':
                                if (!string.IsNullOrEmpty(oTabela.Tables[0].Rows[0]["VAL_PINTURA_P1"].ToString()))
                                {
                                    result += oTabela.Tables[0].Rows[0]["VAL_PINTURA_P1"].ToString().ToDecimal();
                                }
                                break;
                            case 'E':
                                if (!string.IsNullOrEmpty(oTabela.Tables[0].Rows[0]["VAL_PINTURA_E1"].ToString()))
                                {
                                    result += oTabela.Tables[0].Rows[0]["VAL_PINTURA_E1"].ToString().ToDecimal();
                                }
                                break;
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                // Any failure, including a BeltaroException, is rethrown as a plain Exception
                // whose message is this prefix followed by the original message.
                throw new Exception("Falha ao buscar Valor Edição VEI_MODELO/VEI_MODELO_EDICAO. " + e.Message);
            }


        }

        /// <summary>
        /// Chooses the table prefix by brand: "CHR" for CHRY or JEEP, and "FIA" when RALRETOR matches.
        /// Any other brand returns "" without querying.
        /// </summary>
        public string ObterDescricaoLANRERIA(string marca, char edicao)
        {

            var tabelaLANRERIA = "";
            // RALRETOR is tested again after "CHR" is set, so for that brand the "FIA" prefix
            // wins.
            if (CNPMarcas.VerificaMarca(marca, "RALRETOR") || CNPMarcas.VerificaMarca(marca, "CHRY") || CNPMarcas.VerificaMarca(marca, "JEEP"))
            {
                tabelaLANRERIA = "CHR";
                if (CNPMarcas.VerificaMarca(marca, "RALRETOR"))
                {
                    tabelaLANRERIA = "FIA";
                }
            }
            else
            {
                return "";
            }

            // The prefix is spliced into the table names because table names cannot be bound as
            // parameters. The edition itself is bound through :edicao.
            var sql = $@"      select FTF.DESCRICAO
                                 from {tabelaLANRERIA}_REF_TIPO_FATURAMENTO FRTF
                           inner join {tabelaLANRERIA}_TIPO_FATURAMENTO FTF on (FRTF.TIPO_FATURAMENTO = FTF.CODIGO)
                                where FRTF.EDICAO = :edicao ";


            var result = DbContext.ExecuteScalar<string>(sql, new
            {
                edicao
            });

            return result;
        }

        #region FLA0168 - Edição Modelo

        /// <summary>
        /// Lists every edition of one model for a company, ordered by edition. A zero company or a
        /// blank model is rejected with status 412 before any query runs.
        /// </summary>
        public List<VeiModeloEdicaoModel> ObterVeiModeloEdicao(int empresa, string modelo)
        {
            if (empresa == 0)
            {
                throw new BeltaroException(strEmpresa, null, 412);
            }

            if (string.IsNullOrWhiteSpace(modelo))
            {
                throw new BeltaroException(strModelo, null, 412);
            }

            var strSql = @"select EMPRESA as Empresa,
                                   MODELO as Modelo,
                                   EDICAO as Edicao,
                                   PRECO_PUBLICO as PrecoPublico,
                                   ANO_MODELO as AnoModelo,
                                   VAL_PINTURA_M as ValPinturaM,
                                   VAL_PINTURA_P as ValPinturaP,
                                   VAL_PINTURA_E as ValPinturaE,
                                   DTA_VALIDADE_LISTA_VW as DtaValidadeListaVw,
                                   DESCRICAO as Descricao,
                                   COD_FIPE as CodFipe
                              from VEI_MODELO_EDICAO
                             where EMPRESA = :empresa
                               and MODELO = :modelo
                             order by EDICAO";
            return DbContext.ObterLista<VeiModeloEdicaoModel>(strSql, new { empresa, modelo });
        }

        /// <summary>
        /// Looks up one exact key of company, model, edition and model year. SalvarModeloEdicao
        /// passes its transaction here, so the duplicate check reads through the same transaction
        /// as the write that follows.
        /// </summary>
        public List<VeiModeloEdicaoModel> ObterVeiModeloEdicao(int empresa, char edicao, string modelo, int anoModelo, IDbTransaction? transaction = null)
        {
            funcoesGerais.ValidaParametro(empresa, anoModelo, modelo, edicao);

            var strSql = @"select EMPRESA as Empresa,
                                   MODELO as Modelo,
                                   EDICAO as Edicao,
                                   PRECO_PUBLICO as PrecoPublico,
                                   ANO_MODELO as AnoModelo,
                                   VAL_PINTURA_M as ValPinturaM,
                                   VAL_PINTURA_P as ValPinturaP,
                                   VAL_PINTURA_E as ValPinturaE,
                                   DTA_VALIDADE_LISTA_VW as DtaValidadeListaVw,
                                   DESCRICAO as Descricao,
                                   COD_FIPE as CodFipe
                              from VEI_MODELO_EDICAO
                             where EMPRESA = :empresa
                               and MODELO = :modelo
                               and EDICAO = :edicao
                               and ANO_MODELO = :anoModelo
                             order by EDICAO";
            return DbContext.ObterLista<VeiModeloEdicaoModel>(strSql, new { empresa, modelo, edicao, anoModelo }, transaction);
        }

        public List<SelecaoEdicao> ObterEdicaoLista(int empresa, string modelo, int anoModelo)
        {
            // EdicaoAnoModelo joins edition and year with "| ", so edition 'A' of 2020 yields "A|
            // 2020".
            var strSql = @"select EDICAO Edicao, 
                                EDICAO || '| ' || ANO_MODELO EdicaoAnoModelo
                                from VEI_MODELO_EDICAO where EMPRESA = :empresa and MODELO = :modelo AND ANO_MODELO = :anoModelo order by EDICAO ";
            return DbContext.ObterLista<SelecaoEdicao>(strSql, new { empresa, modelo, anoModelo });
        }

        /// <summary>
        /// Builds a picker over every model and edition of the company, with the company inlined as
        /// a number. execute fills the SelRegistro, which is returned carrying the caller's
        /// multiple-choice flag and current selections.
        /// </summary>
        public SelRegistro SelRegistroEdicaoModelo(SelRegistroEdicaoModelo pFiltro)
        {
            var strSql = $@" SELECT MODELO, EDICAO FROM VEI_MODELO_EDICAO
                                      WHERE EMPRESA = {pFiltro.Empresa}
                                      ORDER BY 1, 2   ";
            var oSelRegistro = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Modelo;Edição",
                fSeparadorCampo = ":",
                fSeparadorRegistro = "#",
                fCommandText = strSql,
                Colunas = new string[] { "Modelo", "Edição" },
                fIndice = 0,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            oSelRegistro.execute();
            return oSelRegistro;
        }

        public SelRegistro SelRegistroEdicaoComModelo(SelRegistroEdicaoUtilizandoModelo pFiltro)
        {
            // Works like the picker above, but limited to one model and showing edition and model
            // year. Quotes in the model are doubled so it stays one SQL literal.
            var strSql = $@" select EDICAO, ANO_MODELO
                       from VEI_MODELO_EDICAO
                       where EMPRESA = {pFiltro.Empresa}
                       and   MODELO = '{pFiltro.Modelo?.Replace("'", "''")}'
                       order by EDICAO ";
            var oSelRegistro = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Cód",
                fSeparadorCampo = ",",
                fSeparadorRegistro = ";",
                fCommandText = strSql,
                Colunas = new string[] { "Cód", "Ano" },
                fIndice = 0,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            oSelRegistro.execute();
            return oSelRegistro;
        }


        /// <summary>
        /// Chooses insert or update from the origin key. When all four origin fields are null, the
        /// record is new; otherwise it replaces the row at the origin key. A transaction is opened
        /// when none is given, and a supplied transaction is also committed or rolled back here.
        /// </summary>
        public SalvarModeloEdicaoResponseModel SalvarModeloEdicao(SalvarModeloEdicaoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var retorno = new SalvarModeloEdicaoResponseModel();
            funcoesGerais.ValidaParametro(pFiltro.Registro.Empresa, pFiltro.Registro.AnoModelo, pFiltro.Registro.Modelo, pFiltro.Registro.Edicao);

            if (transaction == null)
            {
                transaction = DbContext.IniciaTransacao();
            }

            try
            {
                if (pFiltro.EmpresaOrigem == null
                 && pFiltro.AnoModeloOrigem == null
                 && pFiltro.ModeloOrigem == null
                 && pFiltro.EdicaoOrigem == null)
                {
                    // On the insert path, any row that already holds the new key stops the save.
                    var resultado = ObterVeiModeloEdicao(pFiltro.Registro.Empresa, pFiltro.Registro.Edicao, pFiltro.Registro.Modelo, pFiltro.Registro.AnoModelo, transaction);
                    if (resultado.Count > 0)
                    {
                        throw new BeltaroException(strModeloExistente, null, 412);
                    }

                    retorno.Mensagem = InsertModeloEdicao(pFiltro, transaction);
                }
                else
                {
                    // On the update path, the duplicate lookup runs only when the key changes,
                    // because an unchanged key would find the row being edited. Example: origin
                    // (1, 2020, "X", 'A') saved as edition 'B' checks whether (1, 2020, "X", 'B')
                    // already exists.
                    if ((pFiltro.EmpresaOrigem != pFiltro.Registro.Empresa
                       || pFiltro.AnoModeloOrigem != pFiltro.Registro.AnoModelo
                       || pFiltro.ModeloOrigem != pFiltro.Registro.Modelo
                       || pFiltro.EdicaoOrigem != pFiltro.Registro.Edicao))
                    {
                        var resultado = ObterVeiModeloEdicao(pFiltro.Registro.Empresa, pFiltro.Registro.Edicao, pFiltro.Registro.Modelo, pFiltro.Registro.AnoModelo, transaction);
                        if (resultado.Count > 0)
                        {
                            throw new BeltaroException(strModeloExistente, null, 412);
                        }
                    }

                    // UpdateModeloEdicao returns an empty message when no row matched the origin
                    // key, and the save still commits.
                    retorno.Mensagem = UpdateModeloEdicao(pFiltro, transaction);
                }
                DbContext.FazCommit(transaction);
            }
            catch (Exception e)
            {
                // Every failure, including the 412 duplicate error, rolls back and is rethrown
                // wrapped with status 500.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()), e.ToString(), new StackTrace(true), 500);
            }

            return retorno;
        }

        /// <summary>
        /// Inserts pFiltro.Registro, binding each :name to the property of the same name. There is
        /// no duplicate check here; SalvarModeloEdicao performs it before calling this method.
        /// </summary>
        public string InsertModeloEdicao(SalvarModeloEdicaoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            funcoesGerais.ValidaParametro(pFiltro.Registro.Empresa, pFiltro.Registro.AnoModelo, pFiltro.Registro.Modelo, pFiltro.Registro.Edicao);

            var strSql = @"INSERT INTO VEI_MODELO_EDICAO (
	                                    EMPRESA
	                                    ,MODELO
	                                    ,EDICAO
	                                    ,PRECO_PUBLICO
	                                    ,ANO_MODELO
	                                    ,VAL_PINTURA_M
	                                    ,VAL_PINTURA_P
	                                    ,VAL_PINTURA_E
	                                    ,DTA_VALIDADE_LISTA_VW
	                                    ,DESCRICAO
	                                    ,COD_FIPE)
                                    VALUES (
	                                    :Empresa
	                                    ,:Modelo
	                                    ,:Edicao
	                                    ,:PrecoPublico
	                                    ,:AnoModelo
	                                    ,:ValorPinturaM
	                                    ,:ValorPinturaP
	                                    ,:ValorPinturaE
	                                    ,:DtaValidadeListaVW
	                                    ,:Descricao
	                                    ,:CodFipe)";

            DbContext.Execute(strSql, pFiltro.Registro, transaction);
            return "Registro salvo com sucesso!!!!";
        }

        public string UpdateModeloEdicao(SalvarModeloEdicaoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            funcoesGerais.ValidaParametro(pFiltro.Registro.Empresa, pFiltro.Registro.AnoModelo, pFiltro.Registro.Modelo, pFiltro.Registro.Edicao);
            funcoesGerais.ValidaParametroOrigem(pFiltro.EmpresaOrigem, pFiltro.AnoModeloOrigem, pFiltro.ModeloOrigem, pFiltro.EdicaoOrigem);

            // The new values, including the key columns, are bound from pFiltro.Registro. The row
            // to change is chosen by the origin key written into the SQL text, with quotes in
            // ModeloOrigem doubled.
            var strSql = $@"UPDATE VEI_MODELO_EDICAO
                        SET EMPRESA = :Empresa
                            ,MODELO = :Modelo
                            ,ANO_MODELO = :AnoModelo
                            ,EDICAO = :Edicao
                            ,PRECO_PUBLICO = :PrecoPublico
	                        ,VAL_PINTURA_M = :ValorPinturaM
	                        ,VAL_PINTURA_P = :ValorPinturaP
	                        ,VAL_PINTURA_E =:ValorPinturaE
	                        ,DTA_VALIDADE_LISTA_VW = :DtaValidadeListaVW
	                        ,DESCRICAO = :Descricao
	                        ,COD_FIPE = :CodFipe
                        WHERE EMPRESA = {pFiltro.EmpresaOrigem}
	                        AND MODELO = '{pFiltro.ModeloOrigem?.Replace("'", "''")}'
	                        AND ANO_MODELO = {pFiltro.AnoModeloOrigem}
	                        AND EDICAO = '{pFiltro.EdicaoOrigem}'";

            var resultado = DbContext.Execute(strSql, pFiltro.Registro, transaction);
            // Zero affected rows means the origin key matched nothing, and an empty string is
            // returned instead of an error.
            if (resultado <= 0)
            {
                return "";
            }

            return "Registro alterado com sucesso";
        }

        /// <summary>
        /// Deletes the row with the given full key inside a transaction that this method opens
        /// itself.
        /// </summary>
        public void ExcluirModeloEdicao(ExcluirModeloEdicaoRequestModel pFiltro)
        {
            funcoesGerais.ValidaParametro(pFiltro.Empresa, pFiltro.AnoModelo, pFiltro.Modelo, pFiltro.Edicao);
            var transaction = DbContext.IniciaTransacao();

            try
            {
                var strSql = @"DELETE FROM VEI_MODELO_EDICAO
                                    WHERE EMPRESA = :Empresa
	                                    AND MODELO = :Modelo
	                                    AND ANO_MODELO = :AnoModelo
	                                    AND EDICAO = :Edicao";
                DbContext.Execute(strSql, pFiltro, transaction);
            }
            catch (Exception e)
            {
                // RollbackTransaction always throws, so the error still reaches the caller.
                RollbackTransaction(e, transaction);
            }
            finally
            {
                CommitTransactionCloseConnecttion(transaction);
            }
        }

        /// <summary>
        /// Rolls back, then rethrows. A BeltaroException is kept as it is; anything else is wrapped
        /// with status 500.
        /// </summary>
        public void RollbackTransaction(Exception e, IDbTransaction transaction)
        {
            DbContext.RollbackTransaction(transaction);
            throw e is BeltaroException beltaroException ? beltaroException : new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()), e.ToString(), new StackTrace(true), 500);
        }

        /// <summary>
        /// Commits the transaction and then closes the DbContext connection, for every caller of
        /// this method.
        /// </summary>
        public void CommitTransactionCloseConnecttion(IDbTransaction transaction)
        {
            DbContext.CommitTransaction(transaction);
            DbContext.CloseConnection();
        }
        #endregion
    }
}
