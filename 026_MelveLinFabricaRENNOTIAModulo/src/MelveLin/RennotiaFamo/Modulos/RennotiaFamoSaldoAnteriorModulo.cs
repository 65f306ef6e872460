/*
 * Manages RENNOTIA_FAMO_SALDO_ANTERIOR rows, identified by EMPRESA, REVENDA and DTA_SALDO: it
 * lists, reads one, inserts, updates and deletes them, and it finds the balance value that comes
 * just before a given date. Every method takes an optional transaction and passes it to the
 * DbContext, so several calls can run in one unit of work. The write methods return a Portuguese
 * status message chosen by the affected-row count. Update and delete wrap any failure in a
 * BeltaroException that carries the original error text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.RennotiaFamo;
using MelveLin.Infra;
using MelveLin.ExceptionManager;

namespace MelveLin.RennotiaFamo.Modulos
{
    public class RennotiaFamoSaldoAnteriorModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public RennotiaFamoSaldoAnteriorModulo() : this(null)
        {
        }
        public RennotiaFamoSaldoAnteriorModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }


        public List<RennotiaFamoSaldoAnteriorModel> ObterListaRennotiaFamoSaldoAnterior(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The column aliases match the model's property names, so each row maps onto
            // RennotiaFamoSaldoAnteriorModel by name.
            string comandoSql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						DTA_SALDO DtaSaldo,
						VAL_SALDO ValSaldo
					FROM RENNOTIA_FAMO_SALDO_ANTERIOR
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<RennotiaFamoSaldoAnteriorModel>(comandoSql, new { empresa, revenda }, transaction);
        }

        public RennotiaFamoSaldoAnteriorModel ObterRegistroRennotiaFamoSaldoAnterior(RennotiaFamoSaldoAnteriorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string comandoSql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						DTA_SALDO DtaSaldo,
						VAL_SALDO ValSaldo
					FROM RENNOTIA_FAMO_SALDO_ANTERIOR 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND DTA_SALDO = :DtaSaldo";

            // identificadorRegistro supplies Empresa, Revenda and DtaSaldo for the three key
            // placeholders.
            return DbContext.Obter<RennotiaFamoSaldoAnteriorModel>(comandoSql, identificadorRegistro, transaction);
        }

        public string CriaRegistroRennotiaFamoSaldoAnterior(RennotiaFamoSaldoAnteriorModel registro, IDbTransaction transaction = null)
        {
            string comandoSql = @"INSERT INTO RENNOTIA_FAMO_SALDO_ANTERIOR (
					EMPRESA,
					REVENDA,
					DTA_SALDO,
					VAL_SALDO)
					VALUES (
					:Empresa,
					:Revenda,
					:DtaSaldo,
					:ValSaldo)";

            // Execute's result is used as an affected-row count. Zero rows gives the failure
            // message rather than an exception.
            if (DbContext.Execute(comandoSql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroRennotiaFamoSaldoAnterior(RennotiaFamoSaldoAnteriorModel registro, RennotiaFamoSaldoAnteriorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET may change the key columns themselves, so WHERE finds the row through the
            // Original* placeholders. For example, moving a row from DtaSaldo 10 to DtaSaldo 20
            // matches on OriginalDtaSaldo 10 and writes 20.
            string comandoSql = @"UPDATE RENNOTIA_FAMO_SALDO_ANTERIOR SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DTA_SALDO = :DtaSaldo,
						VAL_SALDO = :ValSaldo
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND DTA_SALDO = :OriginalDtaSaldo";

            try
            {
                // RennotiaFamoSaldoAnteriorUpdateModel merges the new values and the old
                // identifier, so that both sets of placeholder names can be bound.
                if (DbContext.Execute(comandoSql, new RennotiaFamoSaldoAnteriorUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception erro)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_FAMO_SALDO_ANTERIOR'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro.ToString(), "", null, 412, "", null);
            }
        }

        public string ExcluiRegistroRennotiaFamoSaldoAnterior(int empresa, int revenda, DateTime dtaSaldo, IDbTransaction transaction = null)
        {
            string comandoSql = @"DELETE FROM RENNOTIA_FAMO_SALDO_ANTERIOR WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND DTA_SALDO = :DtaSaldo";

            try
            {
                // Only the key fields are set. ValSaldo keeps its default because the DELETE does
                // not use it.
                int resultado = DbContext.Execute(comandoSql, new RennotiaFamoSaldoAnteriorModel { Empresa = empresa, Revenda = revenda, DtaSaldo = dtaSaldo }, transaction);

                if (resultado > 0)
                {
                    // The message includes the deleted-row count.
                    return resultado + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception erro)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_FAMO_SALDO_ANTERIOR'." + erro.ToString(), null, 412, "", null);
            }
        }

        /// <summary>
        /// The subquery takes the greatest DTA_SALDO strictly below dataSaldo for the same empresa
        /// and revenda, and the outer query returns that row's VAL_SALDO. With rows dated day 10
        /// and day 20, a dataSaldo of day 25 gives day 20's value, and a dataSaldo of day 20 gives
        /// day 10's value. If there is no earlier row, or dataSaldo is null, MAX is NULL and no row
        /// matches.
        /// </summary>
        public decimal? BuscaSaldoAnterior(int empresa, int revenda, DateTime? dataSaldo, IDbTransaction transaction = null)
        {
            string comandoSql = @"SELECT 
						VAL_SALDO
					FROM RENNOTIA_FAMO_SALDO_ANTERIOR 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND DTA_SALDO = (SELECT MAX(DTA_SALDO)
	                                   FROM RENNOTIA_FAMO_SALDO_ANTERIOR
	                                  WHERE EMPRESA = :empresa
                                        AND REVENDA = :revenda
                                        AND DTA_SALDO < :dataSaldo )";

            return DbContext.ObterScalar<decimal?>(comandoSql, new { empresa, revenda, dataSaldo }, transaction);
        }

    }
}
