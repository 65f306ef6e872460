/*
 * Reads, creates, updates and deletes rows of GER_ALERTA_PRODUTO, each row tying an Empresa,
 * Revenda, stock item and user to an alert with a status and inclusion and conclusion dates.
 * GravaAlertaUsuarios fans out: it asks GerAlertaUsuarioModulo for the users registered for the
 * PecMinimo alert and sends one new row per user through CriaRegistroGerAlertaProduto, which draws
 * each ID from FuncoesGerais before inserting. Every statement goes through the inherited
 * DbContext and takes an optional transaction, so a caller can group numbering and inserts into
 * one unit. Write methods report their outcome as a text message, and update and delete wrap
 * database errors in BeltaroException.
 */
namespace MelveLin.Pecas.Modulos
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Infra.Modulos;
	using MelveLin.DTO.Models.Geral;
	using MelveLin.DTO.Models.Pecas;
	using MelveLin.ExceptionManager;
	using MelveLin.Geral;
	using MelveLin.Geral.Modulos;
	using MelveLin.Infra.Interfaces;
	using Utils;

	public class GerAlertaProdutoModulo : BaseModulo
	{
		private readonly FuncoesGerais funcoesGerais;
		private readonly GerAlertaUsuarioModulo gerAlertaUsuarioModulo;

		/// <summary>
		/// The chained constructor runs first with a null context, and the assignments below then
		/// replace the helpers it built with ones made by their own parameterless constructors.
		/// </summary>
		public GerAlertaProdutoModulo() : this(null)
		{
			funcoesGerais           = new FuncoesGerais();
			gerAlertaUsuarioModulo  = new GerAlertaUsuarioModulo();
		}

		public GerAlertaProdutoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
			funcoesGerais            = new FuncoesGerais(base.DbContext);
			gerAlertaUsuarioModulo   = new GerAlertaUsuarioModulo(base.DbContext);
		}

		/// <summary>
		/// Returns the whole table with no filter; the column aliases match the
		/// GerAlertaProdutoModel property names.
		/// </summary>
		public List<GerAlertaProdutoModel> ObterListaGerAlertaProduto(IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						USUARIO Usuario,
						ITEM_ESTOQUE ItemEstoque,
						DTA_INCLUSAO DtaInclusao,
						DTA_CONCLUSAO DtaConclusao,
						STATUS Status,
						ATENDEU_ALERTA AtendeuAlerta
					FROM GER_ALERTA_PRODUTO";
			
			return DbContext.ObterLista<GerAlertaProdutoModel>(query, new { }, transaction);
		}

		public GerAlertaProdutoModel ObterRegistroGerAlertaProduto(GerAlertaProdutoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						USUARIO Usuario,
						ITEM_ESTOQUE ItemEstoque,
						DTA_INCLUSAO DtaInclusao,
						DTA_CONCLUSAO DtaConclusao,
						STATUS Status,
						ATENDEU_ALERTA AtendeuAlerta
					FROM GER_ALERTA_PRODUTO 
					WHERE 
						ID = :Id";

			// Only :Id filters the row, and it is bound from the identifier's Id property.
			return DbContext.Obter<GerAlertaProdutoModel>(query, identificadorRegistro, transaction);
		}

		public void GravaAlertaUsuarios(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
		{
			List<GerAlertaUsuarioModel> usuarios = gerAlertaUsuarioModulo.ObterListaGerAlertaUsuario(GerAlertaId.PecMinimo, transaction);

			// Captured once so every row created in this call carries the same inclusion time.
			DateTime data = DateTime.Now;

			// With no registered users the loop does nothing and no row is written; the message
			// each insert returns is ignored.
			foreach (GerAlertaUsuarioModel usuario in usuarios)
			{
				// Each new row gets Status 'P' and AtendeuAlerta 'N', and DtaConclusao is left at
				// the model's default.
				this.CriaRegistroGerAlertaProduto(new GerAlertaProdutoModel
				{
					Empresa 		= empresa,
					Revenda 		= revenda,
					ItemEstoque 	= itemEstoque,
					Usuario 		= usuario.Usuario,
					Status 			= 'P',
					DtaInclusao 	= data,
					AtendeuAlerta 	= 'N'
				}, transaction);
			}
		}

		public string CriaRegistroGerAlertaProduto(GerAlertaProdutoModel registro, IDbTransaction transaction = null)
		{
			// The new ID is written onto the caller's model before the insert, so the caller can
			// read the generated key afterwards.
			registro.Id = (long)funcoesGerais.BuscaProximoNumeroTran(1, 1, "GER_ALERTA_PRODUTO", "ID", 1, "", 0, transaction);

			string insert = @"INSERT INTO GER_ALERTA_PRODUTO (
					ID,
					EMPRESA,
					REVENDA,
					USUARIO,
					ITEM_ESTOQUE,
					DTA_INCLUSAO,
					DTA_CONCLUSAO,
					STATUS,
					ATENDEU_ALERTA)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Usuario,
					:ItemEstoque,
					:DtaInclusao,
					:DtaConclusao,
					:Status,
					:AtendeuAlerta)";
			
			// A zero affected-row count is reported as a message, not as an exception.
			if (DbContext.Execute(insert, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroGerAlertaProduto(GerAlertaProdutoModel registro, GerAlertaProdutoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// ID is in the SET list, so the key itself can change; :OriginalId picks the row, and
			// all parameters come from a GerAlertaProdutoUpdateModel built from the new values and
			// the identifier.
			string update = @"UPDATE GER_ALERTA_PRODUTO SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						USUARIO = :Usuario,
						ITEM_ESTOQUE = :ItemEstoque,
						DTA_INCLUSAO = :DtaInclusao,
						DTA_CONCLUSAO = :DtaConclusao,
						STATUS = :Status,
						ATENDEU_ALERTA = :AtendeuAlerta
					WHERE
						ID = :OriginalId";

			try
			{
				if (DbContext.Execute(update, new GerAlertaProdutoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any database error is rethrown as BeltaroException with the full original
				// exception text appended.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_ALERTA_PRODUTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
			}
		}

		public string ExcluiRegistroGerAlertaProduto(long Id, IDbTransaction transaction = null)
		{
			string delete = "DELETE FROM GER_ALERTA_PRODUTO WHERE ID = :Id";

			try
			{
				// Only Id is set on this model, and it supplies :Id.
				int registrosAfetados = DbContext.Execute(delete, new GerAlertaProdutoModel { Id = Id }, transaction);
				
				if (registrosAfetados > 0)
				{
					// One deleted row gives "1 registro(s) excluído(s) com sucesso".
					return registrosAfetados + " registro(s) excluído(s) com sucesso";
				}
				
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'GER_ALERTA_PRODUTO'." + ex.ToString());
			}
		}
	}
}
