/*
 * Writes and reads field-level change items in GER_LOG_CADASTROS_ITENS, each tied to a
 * LOG_CADASTROS id. The comparing overload pairs the properties of a previous and a current object
 * by name, takes the column name from the [Column] attribute on the current object's property, and
 * builds one item per logged field. It passes each item to the single-item overload, which turns
 * the item into statement text and inserts it through Conexao or, when a transaction is given,
 * through DbContext inside that transaction. Failures in either overload are rethrown as a plain
 * Exception whose message carries a prefix and the inner message.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using System.Data;
using System.Reflection;

namespace MelveLin.Geral.Modulo
{
    public class GerLogCadastrosItensModulo : BaseModulo
    {
        public GerLogCadastrosItensModulo() : this(null) { }
        public GerLogCadastrosItensModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<GerLogCadastrosItensModel> GetLogCadastrosItens(int logCadastros, string campo)
        {
            string sqlWhere = GetSelectString() + $" where LOG_CADASTROS = {logCadastros} ";
            if (!string.IsNullOrEmpty(campo))
            {
                // campo is optional; when present its single quotes are doubled because it is
                // placed inside a quoted literal.
                sqlWhere += " and CAMPO = '" + campo.Replace("'", "''") + "' ";
            }

            sqlWhere += " order by LOG_CADASTROS, CAMPO ";
            return Conexao.GetInstance().ObterLista<GerLogCadastrosItensModel>(sqlWhere, false);
        }

        private static string GetSelectString()
        {
            string sqlSelect = @"  SELECT LOG_CADASTROS as LogCadastros,
                              CAMPO as Campo,
                              VALOR_ANTERIOR as ValorAnterior,
                              VALOR_ATUAL as ValorAtual,
                              CONTEUDO_CHAVE as ConteudoChave,
                              MOTIVO as Motivo
                              from GER_LOG_CADASTROS_ITENS ";

            return sqlSelect;
        }

        public void PostGerLogCadastrosItens(GerLogCadastrosItensModel Obj, IDbTransaction transaction = null)
        {
            try
            {
                var sqlInsert = @"insert into GER_LOG_CADASTROS_ITENS 
                            ( LOG_CADASTROS, CAMPO,  VALOR_ANTERIOR,  VALOR_ATUAL,  CONTEUDO_CHAVE, MOTIVO) values 
                            (:LogCadastros, :Campo, :ValorAnterior,  :ValorAtual,  :ConteudoChave, :Motivo)";

                // Property values of Obj are written into the statement text, which is why the
                // transactional call below passes null parameters.
                sqlInsert = Conexao.GetInstance().MapeiaPropriedadesParaSQL(sqlInsert, Obj);

                // Without a transaction the insert goes through Conexao's ManipulasiData; with one
                // it runs on DbContext so it commits or rolls back with the caller's work.
                if (transaction == null)
                {
                    Conexao.GetInstance().ManipulasiData(sqlInsert);
                }
                else
                {
                    DbContext.Execute(sqlInsert, null, transaction);
                }

            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception is kept; it is not attached as the
                // inner exception.
                throw new Exception("Falha ao gravar item do Log (GER_LOG_CADASTROS_ITENS). " + ex.Message);
            }
        }

        public void PostGerLogCadastrosItens(object ObjAnterior, object ObjAtual, long LogCadastro, string Chave, string tipoAlteracao, IDbTransaction transaction = null, int? motivo = null)
        {
            try
            {
                // Every property of the previous object is checked against every property of the
                // current one, so the two types need not match; only names that exist on both are
                // logged.
                foreach (PropertyInfo propObjAnterior in ObjAnterior.GetType().GetProperties())
                {
                    foreach (PropertyInfo propObjAtual in ObjAtual.GetType().GetProperties())
                    {
                        if (propObjAnterior.Name == propObjAtual.Name)
                        {
                            object valorObjAnterior = propObjAnterior.GetValue(ObjAnterior);
                            object valorObjAtual = propObjAtual.GetValue(ObjAtual);

                            // Null becomes an empty string, so in mode "A" a change from null to
                            // "" is not logged.
                            var valorAnterior = valorObjAnterior != null ? $"{valorObjAnterior}" : "";
                            var valorAtual = valorObjAtual != null ? $"{valorObjAtual}" : "";

                            ColumnAttribute attColunm = propObjAtual.GetCustomAttribute<ColumnAttribute>();
                            // This break leaves only the inner loop, so a property without
                            // [Column] is skipped and the outer loop moves to the next one.
                            if (attColunm is null) { break; }

                            // LogCadastro is narrowed with Convert.ToInt32, which throws
                            // OverflowException above Int32.MaxValue; that lands in the catch
                            // below.
                            var itemLog = new GerLogCadastrosItensModel
                            {
                                LogCadastros = Convert.ToInt32(LogCadastro),
                                Campo = attColunm.Name.Truncate(30),
                                ConteudoChave = Chave.Truncate(40),
                                Motivo = motivo
                            };

                            // "I" logs only the current value, "A" logs both values only when
                            // their string forms differ, and "E" logs only the previous value; any
                            // other code writes nothing. Example for "A": previous 5 and current 5
                            // both format as "5", so no row is written.
                            switch (tipoAlteracao)
                            {
                                case "I":
                                    {
                                        itemLog.ValorAnterior = null;
                                        itemLog.ValorAtual = valorAtual.Truncate(4000) ?? "";
                                        PostGerLogCadastrosItens(itemLog, transaction);
                                        break;
                                    }
                                case "A":
                                    {
                                        if (valorAnterior != valorAtual)
                                        {
                                            itemLog.ValorAnterior = valorAnterior.Truncate(4000) ?? "";
                                            itemLog.ValorAtual = valorAtual.Truncate(4000) ?? "";
                                            PostGerLogCadastrosItens(itemLog, transaction);
                                        }
                                        break;
                                    }
                                case "E":
                                    {
                                        itemLog.ValorAnterior = valorAnterior.Truncate(4000) ?? "";
                                        itemLog.ValorAtual = null;
                                        PostGerLogCadastrosItens(itemLog, transaction);
                                        break;
                                    }
                            }

                            // Once the same-named property has been handled, searching stops, so
                            // each previous property is logged at most once.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Because the single-item overload already wraps its own failures, an insert error
                // reaches the caller with both prefixes in its message.
                throw new Exception("Falha ao gravar log. " + ex.Message);
            }
        }
    }
}
