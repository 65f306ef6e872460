/*
 * Reads, inserts and deletes rows of FIN_TITULO_RENEGOCIADO, where each row records that a title
 * was renegotiated. A row is identified by company, resale, operation, title and client. Lookups
 * and deletes can join a caller's transaction. Inserts pass a null transaction.
 */
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral.Models;
using System.Data;
using System.Data.Common;
using MelveLin.ExceptionManager;
using MelveLin.Seguranca;
using System.Runtime.CompilerServices;

namespace MelveLin.Financeiro.Modulos
{
    public class FinTituloRenegociadoModulo : BaseModulo
    {
        public FinTituloRenegociadoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Returns the renegotiation row for one title. The :Empresa, :Revenda, :Operacao, :Titulo
        /// and :Cliente placeholders are filled from the request object. The column aliases match
        /// the model's property names so the row maps onto it.
        /// </summary>
        public MelveLin.DTO.Requests.Financeiro.FinTituloRenegociadoModel ObterRegistroFinTituloRenegociado(ConsultaTituloRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						OPERACAO Operacao,
						TITULO Titulo,
						CLIENTE Cliente,
						DTA_RENEGOCIACAO DtaRenegociacao,
						USUARIO Usuario
					FROM FIN_TITULO_RENEGOCIADO 
					WHERE 
						EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND OPERACAO =:Operacao
                        AND TITULO = :Titulo
                        AND CLIENTE = :Cliente";

            return DbContext.Obter<MelveLin.DTO.Requests.Financeiro.FinTituloRenegociadoModel>(query, identificadorRegistro, transaction);
        }

        public void RegistraRenegociacao(int Empresa, int Revenda, int Operacao, long Titulo, int Cliente, DateTime Data, int Usuario)
        {
            // The new ID is computed inside the same statement as the current maximum plus one.
            // COALESCE turns an empty table's null maximum into 0, so the first row gets ID 1.
            string query = @"INSERT INTO FIN_TITULO_RENEGOCIADO
                        (ID, EMPRESA, REVENDA, OPERACAO, TITULO, CLIENTE, DTA_RENEGOCIACAO, USUARIO)
                        VALUES 
                        ((SELECT COALESCE(MAX(ID), 0) + 1 FROM FIN_TITULO_RENEGOCIADO), :Empresa, :Revenda, :Operacao, :Titulo, :Cliente, :Data, :Usuario)";

            DbContext.Execute(query, new {Empresa, Revenda, Operacao, Titulo, Cliente, Data, Usuario }, (IDbTransaction)null, true);
        }

        public void ExcluirRenegociacao(int Empresa, int Revenda, int Operacao, long Titulo, int Cliente, int Usuario, IDbTransaction transaction = null)
        {
            // The USUARIO condition means only rows recorded for the given user are removed. A
            // matching title recorded by another user is left in place.
            string query = @"DELETE FROM FIN_TITULO_RENEGOCIADO 
                            WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND Operacao = :Operacao AND TITULO = :Titulo AND CLIENTE = :Cliente AND USUARIO = :Usuario";

            DbContext.Execute(query, new { Empresa, Revenda, Operacao, Titulo, Cliente, Usuario }, transaction);
        }
    }
}
