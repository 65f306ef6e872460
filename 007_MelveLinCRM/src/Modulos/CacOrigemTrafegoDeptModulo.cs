/*
 * Reads, inserts and deletes rows of CAC_ORIGEM_TRAFEGO_DEPT, each pairing an ORIGEM_TRAFEGO with
 * a DEPARTAMENTO for an EMPRESA and REVENDA. Every method sends fixed SQL with named :parameters
 * through the inherited DbContext and accepts an optional transaction, so a caller can group
 * several calls in one unit of work. The write methods return Portuguese status text chosen from
 * the affected-row count instead of the count itself.
 */
using Dapper;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulos
{
	public class CacOrigemTrafegoDeptModulo : BaseModulo
	{
		public CacOrigemTrafegoDeptModulo() : this(null) { }

		public CacOrigemTrafegoDeptModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		
		/// <summary>
		/// Column aliases match the model's property names, so each returned row maps onto
		/// CacOrigemTrafegoDeptBaseModel.
		/// </summary>
		public List<CacOrigemTrafegoDeptBaseModel> ObterListaCacOrigemTrafegoDept(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string commandText = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ORIGEM_TRAFEGO OrigemTrafego,
						DEPARTAMENTO Departamento
					FROM CAC_ORIGEM_TRAFEGO_DEPT
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<CacOrigemTrafegoDeptBaseModel>(commandText,
				new { empresa,revenda },
				transaction);
		}

	
		public string CriaRegistroCacOrigemTrafegoDept(CacOrigemTrafegoDeptBaseModel registro, IDbTransaction transaction = null)
		{
			string commandText = @"INSERT INTO CAC_ORIGEM_TRAFEGO_DEPT (
					EMPRESA,
					REVENDA,
					ORIGEM_TRAFEGO,
					DEPARTAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:OrigemTrafego,
					:Departamento)";
			// There is no try block here, so an insert failure reaches the caller as the
			// DbContext's own exception, not as BeltaroException.
			int i = DbContext.Execute(commandText, registro, transaction);
			if (i > 0)
			{
				return $"Registro gravado com sucesso";
			}
			return $"Nenhum registro foi gravado";
		}		
		
		public string ExcluiRegistroCacOrigemTrafegoDept(int empresa, int revenda, int origemTrafego, int departamento, IDbTransaction transaction = null)
		{
			string commandText = @"DELETE FROM CAC_ORIGEM_TRAFEGO_DEPT WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ORIGEM_TRAFEGO = :OrigemTrafego
					AND DEPARTAMENTO = :Departamento";

			try
			{
				// The key values are packed into a model so that its property names match the
				// :parameters. A failure is rethrown as BeltaroException with the original
				// exception's text appended to the message.
				var total = DbContext.Execute(commandText, new CacOrigemTrafegoDeptBaseModel { Empresa = empresa, Revenda = revenda, OrigemTrafego = origemTrafego, Departamento = departamento }, transaction);
				if (total > 0)
				{
					return $"{total} registro(s) excluído(s) com sucesso";
				}
				return $"Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'CAC_ORIGEM_TRAFEGO_DEPT'." + ex);
			}
		}

        /// <summary>
        /// REVENDA and DEPARTAMENTO are not filtered. For example, empresa 1 and origin 5 removes
        /// that origin's links in every revenda and every department of empresa 1.
        /// </summary>
        public string ExcluiRegistroOrigemTrafegoDept(int empresa, int origemTrafego, IDbTransaction transaction = null)
        {
		string commandText = @"DELETE FROM CAC_ORIGEM_TRAFEGO_DEPT WHERE EMPRESA = :Empresa
					AND ORIGEM_TRAFEGO = :OrigemTrafego ";

			try
			{
				var total = DbContext.Execute(commandText, new CacOrigemTrafegoDeptBaseModel { Empresa = empresa, OrigemTrafego = origemTrafego }, transaction);
				if (total > 0)
				{
					return $"{total} registro(s) excluído(s) com sucesso";
				}
				return $"Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'CAC_ORIGEM_TRAFEGO_DEPT'." + ex);
			}
		}
	}
}
