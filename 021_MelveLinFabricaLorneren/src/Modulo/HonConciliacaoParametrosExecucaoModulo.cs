/*
 * Keeps the rows of HON_PARAMETROS_EXECUCAO in step with a list of HonParametrosTitulosBaixarModel
 * items. InserirAlterarHonParametrosExecucao reads the stored row for each item through
 * GetHonParametrosExecucao. It skips the item when every non-key field already matches; otherwise
 * it calls the private update when a row exists and the private insert when none does. Rows are
 * matched on EMPRESA, REVENDA and TIPO_DOCUMENTO, which is also the key the update's WHERE clause
 * uses.
 */
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public class HonConciliacaoParametrosExecucaoModulo : BaseModulo
    {
        /// <summary>
        /// Returns the rows for one Empresa and Revenda pair. The TIPO_DOCUMENTO condition is
        /// appended only when TipoDocumento is not the empty string, so a call with the default
        /// lists every document type of that pair. A null TipoDocumento is not equal to "", so it
        /// still gets the condition.
        /// </summary>
        public List<HonParametrosTitulosBaixarModel> GetHonParametrosExecucao(int Empresa, int Revenda, string TipoDocumento = "")
        {
            string cmdText = @"select EMPRESA Empresa,
                                        REVENDA Revenda,
                                        TIPO_DOCUMENTO TipoDocumento,
                                        DEPARTAMENTO Departamento,
                                        CLIENTE_FORNECEDOR BancoClienteFornecedor,
                                        TIPO_COBRANCA TipoCobranca,
                                        BANCO Banco,
                                        TRANSACAO Transacao,
                                        GRUPO Grupo,
                                        ORIGEM OrigemPagamento
                                   from HON_PARAMETROS_EXECUCAO
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                   " + (TipoDocumento != "" ? "and TIPO_DOCUMENTO = :TipoDocumento" : "");

            // TipoDocumento is always passed in the parameter object, even when the query text
            // does not use it. The column aliases map each column onto the model property of the
            // same name.
            return DbContext.ObterLista<HonParametrosTitulosBaixarModel>(
                    cmdText,
                    new
                    {
                        Empresa,
                        Revenda,
                        TipoDocumento
                    }
                );
        }

        /// <summary>
        /// For each model, looks up the stored row with the same key and writes only what differs.
        /// An equal row is left alone, a differing row is updated, and a missing row is inserted.
        /// The items are handled one at a time, in list order.
        /// </summary>
        public void InserirAlterarHonParametrosExecucao(List<HonParametrosTitulosBaixarModel> HonParametros)
        {
            foreach (var param in HonParametros)
            {
                var parametroAtual = GetHonParametrosExecucao(param.Empresa, param.Revenda, param.TipoDocumento);

                if (parametroAtual.Count > 0)
                {
                    // Only the first returned row is compared, field by field, over the seven
                    // non-key columns. If all seven match, no statement is issued for this item.
                    if (
                        parametroAtual[0].TipoCobranca == param.TipoCobranca &&
                        parametroAtual[0].Banco == param.Banco &&
                        parametroAtual[0].Grupo == param.Grupo &&
                        parametroAtual[0].Transacao == param.Transacao &&
                        parametroAtual[0].Departamento == param.Departamento &&
                        parametroAtual[0].BancoClienteFornecedor == param.BancoClienteFornecedor &&
                        parametroAtual[0].OrigemPagamento == param.OrigemPagamento
                    ) continue;

                    // The update finds its row by EMPRESA, REVENDA and TIPO_DOCUMENTO, so the key
                    // values themselves are never changed.
                    UpdateHonParametrosExecucao(param);
                    continue;
                }

                // This point is reached only when the lookup found no row for the item's key.
                InsertHonParametrosExecucao(param);
                continue;
            }
        }

        /// <summary>
        /// Writes all ten columns from the model; each named parameter binds to the model property
        /// with the same name.
        /// </summary>
        private void InsertHonParametrosExecucao(HonParametrosTitulosBaixarModel HonParametros)
        {
            string cmdText = @"insert into HON_PARAMETROS_EXECUCAO
                                   (EMPRESA, REVENDA, TIPO_DOCUMENTO, DEPARTAMENTO, CLIENTE_FORNECEDOR, TIPO_COBRANCA, BANCO, TRANSACAO, GRUPO, ORIGEM)
                                 values
                                   (:Empresa, :Revenda, :TipoDocumento, :Departamento, :BancoClienteFornecedor, :TipoCobranca, :Banco, :Transacao, :Grupo, :OrigemPagamento)";

            DbContext.Execute(cmdText, HonParametros);
        }

        /// <summary>
        /// Overwrites the seven non-key columns of the row that matches the model's key. If the key
        /// has no row, nothing changes.
        /// </summary>
        private void UpdateHonParametrosExecucao(HonParametrosTitulosBaixarModel HonParametros)
        {
            string cmdText = @"update HON_PARAMETROS_EXECUCAO
                                    set DEPARTAMENTO = :Departamento,
                                        CLIENTE_FORNECEDOR = :BancoClienteFornecedor,
                                        TIPO_COBRANCA = :TipoCobranca,
                                        BANCO = :Banco,
                                        TRANSACAO = :Transacao,
                                        GRUPO = :Grupo,
                                        ORIGEM = :OrigemPagamento
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and TIPO_DOCUMENTO = :TipoDocumento";

            DbContext.Execute(cmdText, HonParametros);
        }
    }
}
