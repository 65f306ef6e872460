/*
 * Reads, writes and deletes rows of the ING_PARAMETRO table and filters rows of
 * ING_LOG_IMPORTACAO_XML, all through the DbContext inherited from BaseModulo. Inserting splits a
 * comma-separated TipoTransacao into one row per value. Each value is checked for a duplicate by
 * ParametrosExistem inside a single transaction and gets a fresh CODIGO before being written.
 * Duplicates are committed around, not rolled back, and reported afterwards as an exception.
 * Update and delete first confirm the key row exists through ParametrosCadastrados, while
 * ObterLogs assembles its WHERE clause from whichever filters are set.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Modulos.Faturamento.Belrorix
{
    public class FatBelrorixModulo : BaseModulo
    {
        /// <summary>
        /// Returns every row with no filter, including CODIGO and DESC_CODIGO; the column aliases
        /// map onto IngParametroModel properties by name.
        /// </summary>
        public List<IngParametroModel> ObterListaParametrosBelrorix()
        {
            var query = @"SELECT EMPRESA AS Empresa,
                               REVENDA AS Revenda,
                               CODIGO AS Codigo,
                               DESC_CODIGO AS DescCodigo,
                               TIPO_TRANSACAO_EL AS TipoTransacaoEL,
                               CONDICAO_PAGAMENTO_EL AS CondicaoPagamentoEL,
                               TIPO_TRANSACAO AS TipoTransacao,
                               DEPARTAMENTO AS Departamento,
                               CONDICAO AS CondicaoPagamento,
                               BANCO AS Banco,
                               MARCA AS Marca,
                               GRUPO AS Grupo,
                               GRUPO_DESCONTO AS GrupoDesconto,
                               CATEGORIA AS Categoria
                          FROM ING_PARAMETRO";
            return DbContext.ObterLista<IngParametroModel>(query);
        }


        /// <summary>
        /// Looks up one row by the key empresa, revenda and codigo. Unlike the list query, it does
        /// not select CODIGO or DESC_CODIGO, so those properties keep their default values on the
        /// returned model.
        /// </summary>
        public IngParametroModel ObterParametrosBelrorix(int empresa, int revenda, int codigo)
        {
            var query = @"SELECT EMPRESA AS Empresa,
                               REVENDA AS Revenda,
                               TIPO_TRANSACAO_EL AS TipoTransacaoEL,
                               CONDICAO_PAGAMENTO_EL AS CondicaoPagamentoEL,
                               TIPO_TRANSACAO AS TipoTransacao,
                               DEPARTAMENTO AS Departamento,
                               CONDICAO AS CondicaoPagamento,
                               BANCO AS Banco,
                               MARCA AS Marca,
                               GRUPO AS Grupo,
                               GRUPO_DESCONTO AS GrupoDesconto,
                               CATEGORIA AS Categoria
                          FROM ING_PARAMETRO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CODIGO = :codigo";

            return DbContext.Obter<IngParametroModel>(query, new { empresa, revenda, codigo });
        }


        /// <summary>
        /// Treats a row as a duplicate when every setting column matches. CODIGO and DESC_CODIGO
        /// are not compared, so a row that differs only in description still counts as existing.
        /// The transaction is passed in so the check sees rows inserted earlier in the same loop:
        /// with TipoTransacao "V1,V1", the second pass finds the first insert.
        /// </summary>
        public bool ParametrosExistem(IngParametroInserirModel model, System.Data.IDbTransaction transaction)
        {
            var query = @"SELECT EMPRESA AS Empresa,
                               REVENDA AS Revenda,
                               TIPO_TRANSACAO_EL AS TipoTransacaoEL,
                               CONDICAO_PAGAMENTO_EL AS CondicaoPagamentoEL,
                               TIPO_TRANSACAO AS TipoTransacao,
                               DEPARTAMENTO AS Departamento,
                               CONDICAO AS CondicaoPagamento,
                               BANCO AS Banco,
                               MARCA AS Marca,
                               GRUPO AS Grupo,
                               GRUPO_DESCONTO AS GrupoDesconto,
                               CATEGORIA AS Categoria
                          FROM ING_PARAMETRO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND TIPO_TRANSACAO_EL = :TipoTransacaoEL
                           AND CONDICAO_PAGAMENTO_EL = :CondicaoPagamentoEL
                           AND TIPO_TRANSACAO = :TipoTransacao
                           AND DEPARTAMENTO = :Departamento
                           AND CONDICAO = :CondicaoPagamento
                           AND BANCO = :Banco
                           AND MARCA = :Marca
                           AND GRUPO = :Grupo
                           AND GRUPO_DESCONTO = :GrupoDesconto
                           AND CATEGORIA = :Categoria";

            // The placeholders bind to IngParametroInserirModel properties of the same names; any
            // matching row makes the result true.
            return DbContext.Obter<IngParametroInserirModel>(query, model, transaction) != null;
        }


        public void InserirParametrosBelrorix(IngParametroInserirModel model)
        {
            // Collects entries such as " [Revenda: e, r - Transação: t]," for skipped values; the
            // trailing comma is cut off before the message is raised.
            string parametrosJaExistentes = "";

            // "V1,V2" yields two passes. The pieces are not trimmed, so "V1, V2" produces " V2"
            // with its leading space, which is what gets compared and stored.
            var tipos = model.TipoTransacao.Split(",");

            var transaction = DbContext.BeginTrasaction();

            try
            {
                foreach (var tipo in tipos)
                {
                    // The caller's model is overwritten on each pass, so after the call
                    // TipoTransacao holds the last piece rather than the original list.
                    model.TipoTransacao = tipo;

                    if (ParametrosExistem(model, transaction))
                    {
                        parametrosJaExistentes += $" [Revenda: {model.Empresa}, {model.Revenda} - Transação: {model.TipoTransacao}],";
                    }
                    else
                    {

                        // CODIGO is not a bind parameter. BuscaProximoNumeroTran is evaluated once
                        // per inserted row, using the open transaction, and its result is written
                        // into the SQL text. Every other value binds from the model by name.
                        var query = $@"INSERT INTO ING_PARAMETRO (EMPRESA,
                                                            REVENDA,
                                                            CODIGO,
                                                            DESC_CODIGO,
                                                            TIPO_TRANSACAO_EL,
                                                            CONDICAO_PAGAMENTO_EL,
                                                            TIPO_TRANSACAO,
                                                            DEPARTAMENTO,
                                                            CONDICAO,
                                                            BANCO,
                                                            MARCA,
                                                            GRUPO,
                                                            GRUPO_DESCONTO,
                                                            CATEGORIA) 
                                                    VALUES (:Empresa,
                                                            :Revenda,
                                                            {new FuncoesGerais(DbContext).BuscaProximoNumeroTran(model.Empresa, model.Revenda, "ING_PARAMETRO", "CODIGO", 1, "", 0, transaction)},
                                                            :DescCodigo,
                                                            :TipoTransacaoEL,
                                                            :CondicaoPagamentoEL,
                                                            :TipoTransacao,
                                                            :Departamento,
                                                            :CondicaoPagamento,
                                                            :Banco,
                                                            :Marca,
                                                            :Grupo,
                                                            :GrupoDesconto,
                                                            :Categoria)";

                        DbContext.Execute(query, model, transaction);
                    }
                }


                // The commit runs even when some values were skipped as duplicates, so the new
                // rows are saved before the duplicate exception below is raised.
                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                // A failure anywhere in the loop, including number generation, undoes every row
                // from this call. The caller then receives a generic BeltaroException carrying 412
                // instead of the underlying error.
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException("Erro ao salvar os parâmetros no banco de dados.", null, 412, "");
            }

            // This is reached only after a successful commit. Example: with "V1,V2" and V2 already
            // stored, V1 is saved and the caller gets "...já existem: [Revenda: 1, 2 - Transação:
            // V2]." after Substring drops the last comma.
            if (!string.IsNullOrEmpty(parametrosJaExistentes))
            {
                throw new BeltaroException($"Os seguintes parâmetros não foram cadastrados pois já existem:" + parametrosJaExistentes.Substring(0, (parametrosJaExistentes.Length - 1)) + ".", null, 412, "");
            }
        }


        /// <summary>
        /// The three Update arguments locate the row, while the model supplies every new value, key
        /// columns included. An update can therefore move a row to a different empresa, revenda or
        /// codigo. The existence check and the UPDATE run as separate statements, not in one
        /// transaction.
        /// </summary>
        public void AtualizarParametrosBelrorix(int empresaUpdate, int revendaUpdate, int codigoUpdate, IngParametroModel model)
        {
            if (!this.ParametrosCadastrados(empresaUpdate, revendaUpdate, codigoUpdate))
                throw new BeltaroException("Não existem parâmetros Belrorix cadastrados para esta revenda portanto não é possível realizar a atualização.", null, 412, "");

            var query = @"UPDATE ING_PARAMETRO
                           SET EMPRESA = :Empresa,
                               REVENDA = :Revenda,
                               CODIGO = :Codigo,
                               DESC_CODIGO = :DescCodigo,
                               TIPO_TRANSACAO_EL = :TipoTransacaoEL,
                               CONDICAO_PAGAMENTO_EL = :CondicaoPagamentoEL,
                               TIPO_TRANSACAO = :TipoTransacao,
                               DEPARTAMENTO = :Departamento,
                               CONDICAO = :CondicaoPagamento,
                               BANCO = :Banco,
                               MARCA = :Marca,
                               GRUPO = :Grupo,
                               GRUPO_DESCONTO = :GrupoDesconto,
                               CATEGORIA = :Categoria
                         WHERE EMPRESA = :empresaUpdate
                           AND REVENDA = :revendaUpdate
                           AND CODIGO = :codigoUpdate";

            // The anonymous object's property names must match the placeholders, so the lookup key
            // and the new values travel together in one parameter object.
            DbContext.Execute(query, new
            {
                empresaUpdate,
                revendaUpdate,
                codigoUpdate,
                model.Empresa,
                model.Revenda,
                model.Codigo,
                model.DescCodigo,
                model.TipoTransacaoEL,
                model.CondicaoPagamentoEL,
                model.TipoTransacao,
                model.Departamento,
                model.CondicaoPagamento,
                model.Banco,
                model.Marca,
                model.Grupo,
                model.GrupoDesconto,
                model.Categoria,
            });
        }


        /// <summary>
        /// When no row has this key, a BeltaroException with 412 is raised instead of running a
        /// DELETE that would affect nothing.
        /// </summary>
        public void DeletarParametrosBelrorix(int empresa, int revenda, int codigo)
        {
            if (!this.ParametrosCadastrados(empresa, revenda, codigo))
                throw new BeltaroException("Não existem parâmetros Belrorix cadastrados para esta revenda portanto não é possível realizar a exclusão.", null, 412, "");

            var query = @"DELETE FROM ING_PARAMETRO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CODIGO = :codigo";


            DbContext.Execute(query, new { empresa, revenda, codigo });
        }


        /// <summary>
        /// Only whether the scalar is null matters. Any matching row gives a non-null EMPRESA and
        /// so true, and the value itself is ignored.
        /// </summary>
        public bool ParametrosCadastrados(int empresa, int revenda, int codigo)
        {
            var query = @"SELECT EMPRESA
                          FROM ING_PARAMETRO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CODIGO = :codigo";

            int? retorno = DbContext.ExecuteScalar<int?>(query, new { empresa, revenda, codigo });

            return retorno != null;
        }

        /// <summary>
        /// Empresa and Revenda are always required; each optional filter adds a clause only when
        /// its model field is set. The provider name chooses the date literal format that
        /// CNPUtils.DataHoraPSql writes for SQL Server or Oracle.
        /// </summary>
        public List<FatBelrorixLogResultadoModel> ObterLogs(ObterFatBelrorixLogModel model)
        {
            var provedor = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var query = @"SELECT EMPRESA AS Empresa,
                               REVENDA AS Revenda,
                               NUMERO_NF AS NumeroNF,
                               SERIE_NF AS SerieNF,
                               CGCCPF AS CgcCpf,
                               DATA_HORA_EVENTO AS DataHoraEvento,
                               DESCRICAO_ERRO AS DescricaoErro,
                               SITUACAO AS Situacao,
                               CONTADOR AS Contador,
                               TIPO_TRANSACAO AS Transacao,
                               TIPO_INTEGRACAO AS TipoErro
                          FROM ING_LOG_IMPORTACAO_XML 
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";

            if (model.NumeroNF != null)
                query += " AND NUMERO_NF = :NumeroNF ";

            if (!string.IsNullOrEmpty(model.SerieNF))
                query += " AND SERIE_NF = :SerieNF ";

            if (!string.IsNullOrEmpty(model.CgcCpf))
                query += " AND CGCCPF = :CgcCpf ";

            // Dates are concatenated into the SQL as literals rather than bound; only the other
            // filters use placeholders.
            if (model.DataInicial != null)
                query += " AND DATA_HORA_EVENTO >= " + CNPUtils.DataHoraPSql(model.DataInicial, provedor);

            // The end date is pushed to 23:59:59 of the same day, so a DataFinal at midnight still
            // includes that whole day's events.
            if(model.DataFinal != null)
                query += " AND DATA_HORA_EVENTO <= " + CNPUtils.DataHoraPSql(model.DataFinal.Value.AddHours(23).AddMinutes(59).AddSeconds(59), provedor);

            // An empty Situacao or "T" applies no status filter. "E" also matches rows whose
            // SITUACAO is null, and any other value must match exactly.
            if(!string.IsNullOrEmpty(model.Situacao) &&
                model.Situacao != "T")
            {
                if(model.Situacao == "E")
                    query += " AND (SITUACAO = :Situacao or SITUACAO IS NULL) ";
                else
                    query += " AND SITUACAO = :Situacao ";
            }

            // The whole model is the parameter object, so the placeholders appended above bind
            // from its properties of the same names.
            return DbContext.ObterLista<FatBelrorixLogResultadoModel>(query, model);

        }

    }
}
