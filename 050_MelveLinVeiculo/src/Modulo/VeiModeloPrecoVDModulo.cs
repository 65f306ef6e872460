/*
 * Reads, upserts and deletes rows of VEI_MODELO_PRECO_VD, whose key is EMPRESA, REVENDA, MODELO
 * and TIPO_VENDA_VD and whose values are PRECO_PUBLICO plus four VAL_PINTURA_* and four
 * VAL_COMISSAO_PINTURA_* columns. SalvarModeloPrecoRevendaVD looks the full key up with
 * ObterListaModeloPrecoVD and inserts when nothing is found, otherwise it updates. It owns,
 * commits and closes a transaction only when none is passed in. ObterModeloPrecoVD reads by
 * EMPRESA and MODELO alone, while ExcluirModeloPrecoRevendaVD deletes in its own transaction,
 * matching every column.
 */
using Dapper;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Declares no constructor, so instances are built through BaseModulo's parameterless
    /// constructor.
    /// </summary>
    public class VeiModeloPrecoVDModulo : BaseModulo
    {
        /// <summary>
        /// Returns rows for all REVENDA and TIPO_VENDA_VD values of the given EMPRESA and MODELO;
        /// e.g. two revendas with two sale types each give four rows.
        /// </summary>
        public List<VeiModeloPrecoVDModel> ObterModeloPrecoVD(ObterModeloPrecoVDRequestModel pFiltro)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            // Aliases match VeiModeloPrecoVDModel property names, and the :Empresa and :Modelo
            // placeholders take the request's properties of the same names.
            string sql = @"select EMPRESA Empresa
	                            ,REVENDA Revenda
	                            ,MODELO Modelo
	                            ,TIPO_VENDA_VD TipoVendaVD
	                            ,PRECO_PUBLICO PrecoPublico
	                            ,VAL_PINTURA_SOLIDA ValorPinturaSolida
	                            ,VAL_COMISSAO_PINTURA_S ValorComissaoPinturaS
	                            ,VAL_PINTURA_METALICA ValorPinturaMetalica
	                            ,VAL_COMISSAO_PINTURA_M ValorComissaoPinturaM
	                            ,VAL_PINTURA_PEROLIZADA ValorPinturaPerolizada
	                            ,VAL_COMISSAO_PINTURA_P ValorComissaoPinturaP
	                            ,VAL_PINTURA_ESPECIAL ValorPinturaEspecial
	                            ,VAL_COMISSAO_PINTURA_E ValorComissaoPinturaE
                              FROM VEI_MODELO_PRECO_VD
                                WHERE EMPRESA = :Empresa
                                    AND MODELO = :Modelo";

            return DbContext.ObterLista<VeiModeloPrecoVDModel>(sql, pFiltro);
        }

        /// <summary>
        /// The full-key lookup: all four key parts are required, and an unknown key yields no rows.
        /// </summary>
        public List<VeiModeloPrecoVDModel> ObterListaModeloPrecoVD(ObterListaModeloPrecoVDRequestModel pFiltro)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            // This check is what rejects a blank TipoVendaVD during SalvarModeloPrecoRevendaVD,
            // since that method's own checks skip it.
            if (string.IsNullOrWhiteSpace(pFiltro.TipoVendaVD))
            {
                throw new BeltaroException("Nenhum tipo de venda direta informado!");
            }

            string sql = @"select EMPRESA Empresa
	                            ,REVENDA Revenda
	                            ,MODELO Modelo
	                            ,TIPO_VENDA_VD TipoVendaVD
	                            ,PRECO_PUBLICO PrecoPublico
	                            ,VAL_PINTURA_SOLIDA ValorPinturaSolida
	                            ,VAL_COMISSAO_PINTURA_S ValorComissaoPinturaS
	                            ,VAL_PINTURA_METALICA ValorPinturaMetalica
	                            ,VAL_COMISSAO_PINTURA_M ValorComissaoPinturaM
	                            ,VAL_PINTURA_PEROLIZADA ValorPinturaPerolizada
	                            ,VAL_COMISSAO_PINTURA_P ValorComissaoPinturaP
	                            ,VAL_PINTURA_ESPECIAL ValorPinturaEspecial
	                            ,VAL_COMISSAO_PINTURA_E ValorComissaoPinturaE
                              FROM VEI_MODELO_PRECO_VD
                                WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda 
                                    AND MODELO = :Modelo
                                    AND TIPO_VENDA_VD = :TipoVendaVD";

            // No transaction is passed, so this read does not join any transaction of the caller.
            return DbContext.ObterLista<VeiModeloPrecoVDModel>(sql, pFiltro);
        }

        /// <summary>
        /// Upserts one row per four-part key: zero rows found leads to an insert, and anything else
        /// to an update. Example: with a row for Empresa 1, Revenda 2, Modelo "A" and TipoVendaVD
        /// "X", saving with TipoVendaVD "Y" finds nothing and inserts a second row rather than
        /// updating the first.
        /// </summary>
        public SalvarModeloPrecoRevendaVDResponseModel SalvarModeloPrecoRevendaVD(SalvarModeloPrecoRevendaVDRequestModel pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            // The filter carries TipoVendaVD because it is part of this table's key; a blank value
            // makes the lookup throw before any write.
            ObterListaModeloPrecoVDRequestModel filtro = new ObterListaModeloPrecoVDRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Modelo = pFiltro.Modelo,
                TipoVendaVD = pFiltro.TipoVendaVD
            };

            // The existence check is called without the transaction argument, even when the caller
            // supplied one.
            List<VeiModeloPrecoVDModel> verificarExistenciaRegistro = ObterListaModeloPrecoVD(filtro);

            // transacaoPropria is true only when no transaction came in. In that case this call
            // alone begins, commits or rolls back, and closes; a caller's transaction is left open
            // for the caller.
            bool transacaoPropria = transaction == null;
            if (transacaoPropria)
                transaction = DbContext.IniciaTransacao();

            try
            {
                // A null list also takes the update branch, as does a list with one or more rows.
                if (verificarExistenciaRegistro != null && verificarExistenciaRegistro.Count == 0)
                    InsertModeloPrecoRevendaVD(pFiltro, transaction);
                else
                    UpdateModeloPrecoRevendaVD(pFiltro, transaction);

                // The commit happens only after the insert or update returned without throwing.
                if (transacaoPropria)
                    DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // A rollback is issued here only for an own transaction, so a failed write inside
                // a caller's transaction leaves the rollback to the caller.
                if (transacaoPropria)
                    DbContext.RollbackTransaction(transaction);
                // Key-check errors from InsertModeloPrecoRevendaVD or UpdateModeloPrecoRevendaVD
                // are already BeltaroException and pass unchanged, while database errors are
                // wrapped.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
            finally
            {
                // Closes the connection after commit or rollback, on success and failure alike,
                // but only when this call opened the transaction.
                if (transacaoPropria)
                    DbContext.CloseConnection();
            }

            return new SalvarModeloPrecoRevendaVDResponseModel { Mensagem = "Registro salvo com sucesso" };
        }

        /// <summary>
        /// Checks Empresa, Revenda and Modelo but not TipoVendaVD; through
        /// SalvarModeloPrecoRevendaVD, the lookup has already rejected a blank one. Value columns
        /// are inserted unchecked.
        /// </summary>
        public void InsertModeloPrecoRevendaVD(SalvarModeloPrecoRevendaVDRequestModel registro, IDbTransaction transaction = null)
        {
            if (registro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (registro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(registro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            string sql = @"INSERT INTO VEI_MODELO_PRECO_VD (EMPRESA
	                            ,REVENDA
	                            ,MODELO
	                            ,TIPO_VENDA_VD
	                            ,PRECO_PUBLICO
	                            ,VAL_PINTURA_SOLIDA
	                            ,VAL_COMISSAO_PINTURA_S
	                            ,VAL_PINTURA_METALICA
	                            ,VAL_COMISSAO_PINTURA_M
	                            ,VAL_PINTURA_PEROLIZADA
	                            ,VAL_COMISSAO_PINTURA_P
	                            ,VAL_PINTURA_ESPECIAL
	                            ,VAL_COMISSAO_PINTURA_E)
                                VALUES (:Empresa
                                    ,:Revenda
	                                ,:Modelo
	                                ,:TipoVendaVD
                                    ,:PrecoPublico
	                                ,:ValorPinturaSolida
	                                ,:ValorComissaoPinturaS
                                    ,:ValorPinturaMetalica
                                    ,:ValorComissaoPinturaM
                                    ,:ValorPinturaPerolizada
                                    ,:ValorComissaoPinturaP
                                    ,:ValorPinturaEspecial
                                    ,:ValorComissaoPinturaE)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Checks all four key parts, TipoVendaVD included, then sets the nine value columns for
        /// that key. Key columns never change, and a key with no row updates nothing.
        /// </summary>
        public void UpdateModeloPrecoRevendaVD(SalvarModeloPrecoRevendaVDRequestModel registro, IDbTransaction transaction = null)
        {
            if (registro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (registro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(registro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            if (string.IsNullOrWhiteSpace(registro.TipoVendaVD))
            {
                throw new BeltaroException("Nenhum tipo de venda direta informado!");
            }

            string sql = @"UPDATE VEI_MODELO_PRECO_VD
                                SET PRECO_PUBLICO = :PrecoPublico
	                                ,VAL_PINTURA_SOLIDA = :ValorPinturaSolida
	                                ,VAL_COMISSAO_PINTURA_S = :ValorComissaoPinturaS
	                                ,VAL_PINTURA_METALICA = :ValorPinturaMetalica
	                                ,VAL_COMISSAO_PINTURA_M = :ValorComissaoPinturaM
	                                ,VAL_PINTURA_PEROLIZADA = :ValorPinturaPerolizada
	                                ,VAL_COMISSAO_PINTURA_P = :ValorComissaoPinturaP
	                                ,VAL_PINTURA_ESPECIAL = :ValorPinturaEspecial
	                                ,VAL_COMISSAO_PINTURA_E = :ValorComissaoPinturaE
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND MODELO = :Modelo
                                    AND TIPO_VENDA_VD = :TipoVendaVD";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Deletes only a row whose thirteen columns all equal the request, so a changed price or
        /// commission means no row matches. The affected count is not checked, and no field is
        /// validated before the delete.
        /// </summary>
        public void ExcluirModeloPrecoRevendaVD(ExcluirModeloPrecoRevendaVDRequestModel pFiltro)
        {
            // Always opens a transaction of its own, since the method takes no transaction
            // parameter.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // A NULL value column in the table never equals its parameter under SQL rules, so
                // such a row is not deleted.
                string sqlExcluirModeloPrecoRevenda =
                    @"DELETE FROM VEI_MODELO_PRECO_VD
                                    WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
	                                    AND MODELO = :Modelo
                                        AND TIPO_VENDA_VD = :TipoVendaVD
                                        AND PRECO_PUBLICO = :PrecoPublico
                                        AND VAL_PINTURA_SOLIDA = :ValorPinturaSolida
	                                    AND VAL_COMISSAO_PINTURA_S = :ValorComissaoPinturaS
	                                    AND VAL_PINTURA_METALICA = :ValorPinturaMetalica
	                                    AND VAL_COMISSAO_PINTURA_M = :ValorComissaoPinturaM
	                                    AND VAL_PINTURA_PEROLIZADA = :ValorPinturaPerolizada
	                                    AND VAL_COMISSAO_PINTURA_P = :ValorComissaoPinturaP
	                                    AND VAL_PINTURA_ESPECIAL = :ValorPinturaEspecial
	                                    AND VAL_COMISSAO_PINTURA_E = :ValorComissaoPinturaE";

                DbContext.Execute(sqlExcluirModeloPrecoRevenda, pFiltro, transaction);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(null);

                // A BeltaroException passes through unchanged. Any other exception is wrapped with
                // a short message, its full text and a stack trace.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
            // Reached only when the delete did not throw, because the catch always rethrows after
            // its rollback.
            DbContext.CommitTransaction(null);
        }
    }
}
