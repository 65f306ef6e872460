/*
 * Keeps the link rows between a customer and its financial origins per empresa and revenda. It
 * offers an existence check, a listing with each origin's description, and insert, update and
 * delete. The write methods take an optional transaction. They return a Portuguese success message
 * or throw a BeltaroException with status 412 when no row was affected. Update and delete wrap any
 * failure in a BeltaroException that carries the table name and the inner exception text.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteOrigemModulo : BaseModulo
    {
        public FatClienteOrigemModulo() : this(null) { }
        public FatClienteOrigemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }
        #region Funções específicas em segunda implentação.
        /// <summary>
        /// Verifica a existência de um registro específico de FatClienteOrigem.
        /// </summary>
        public bool ExisteClienteOrigem(long? cliente)
        {
            // DISTINCT collapses the customer's many origin rows to one value. The result is
            // non-null only when at least one row exists.
            string SQL = @"select distinct(CLIENTE)  
                       from FAT_CLIENTE_ORIGEM 
                      where CLIENTE = :cliente ";
            return DbContext.ExecuteScalar<long?>(SQL, new
            {
                cliente
            }).HasValue;
        }
        /// <summary>O método ObterListaFatClienteOrigem.</summary>
        public List<FatClienteOrigemDescricaoModel> ObterListaFatClienteOrigem(int cliente, IDbTransaction transaction = null)
        {
            // The description comes from FIN_ORIGEM through the join in the WHERE clause, so links
            // whose origin has no FIN_ORIGEM row for the same empresa and revenda are left out.
            var SQL = @"SELECT 
						FCO.CLIENTE Cliente,
						FCO.EMPRESA Empresa,
						FCO.REVENDA Revenda,
						FCO.ORIGEM Origem,
                        FIO.DES_ORIGEM DesOrigem
					FROM FAT_CLIENTE_ORIGEM FCO, FIN_ORIGEM FIO
						 WHERE FCO.CLIENTE = :cliente
                         and FCO.EMPRESA = FIO.EMPRESA
                         and FCO.REVENDA = FIO.REVENDA 
                         and FCO.ORIGEM = FIO.ORIGEM ";
            return DbContext.ObterLista<FatClienteOrigemDescricaoModel>(SQL, new { cliente }, transaction);
        }
        /// <summary>O método CriaRegistroFatClienteOrigem.</summary>
        public string CriaRegistroFatClienteOrigem(FatClienteOrigemModel registro, IDbTransaction transaction = null)
        {
            var SQL = @"INSERT INTO FAT_CLIENTE_ORIGEM (
					CLIENTE,
					EMPRESA,
					REVENDA,
					ORIGEM)
					VALUES (
					:Cliente,
					:Empresa,
					:Revenda,
					:Origem)";

            // Insert failures are not caught here, so database errors reach the caller as they
            // are.
            if (DbContext.Execute(SQL, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                throw new BeltaroException("Nenhum registro foi gravado", statusCode: 412);
        }
        /// <summary>O método AlteraRegistroFatClienteOrigem.</summary>
        public string AlteraRegistroFatClienteOrigem(FatClienteOrigemModel registro, FatClienteOrigemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET clause takes the new values and the WHERE clause takes the Original* values,
            // so any key column, including CLIENTE, can be changed. FatClienteOrigemUpdateModel
            // combines both sets from registro and identificadorRegistro.
            var SQL = @"UPDATE FAT_CLIENTE_ORIGEM SET 
						CLIENTE = :Cliente,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ORIGEM = :Origem
					WHERE
						CLIENTE = :OriginalCliente
					AND EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ORIGEM = :OriginalOrigem";
            try
            {
                if (DbContext.Execute(SQL, new FatClienteOrigemUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi atualizado", statusCode: 412);
            }
            catch (Exception ex)
            {
                // This catch also receives the zero-row BeltaroException thrown inside the try. It
                // is rewrapped with the table message and ex.ToString() appended.
                throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'FAT_CLIENTE_ORIGEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message, new StackTrace(true));
            }
        }
        /// <summary>O método ExcluiRegistroFatClienteOrigem.</summary>
        public string ExcluiRegistroFatClienteOrigem(int cliente, int empresa, int revenda, int origem, IDbTransaction transaction = null)
        {
            var SQL = @"DELETE FROM FAT_CLIENTE_ORIGEM WHERE CLIENTE = :Cliente
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ORIGEM = :Origem";
            try
            {
                // Binding goes through FatClienteOrigemModel so its property names match the
                // :Cliente, :Empresa, :Revenda and :Origem placeholders.
                var QtdExcluida = DbContext.Execute(SQL, new FatClienteOrigemModel { Cliente = cliente, Empresa = empresa, Revenda = revenda, Origem = origem }, transaction);
                if (QtdExcluida > 0)
                    return QtdExcluida.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi excluído.", statusCode: 412);

            }
            catch (Exception ex)
            {
                // As in the update, the zero-row exception from the try is caught here too and
                // rewrapped.
                throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'FAT_CLIENTE_ORIGEM'." + ex.ToString(), ex.Message, new StackTrace(true));
            }
        }
        #endregion

    }
}
