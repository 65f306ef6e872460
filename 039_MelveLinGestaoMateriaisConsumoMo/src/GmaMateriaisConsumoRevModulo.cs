using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	/// <summary>
	/// Data access for GMA_MATERIAIS_CONSUMO_REV, per-branch material records keyed by the
	/// composite EMPRESA, REVENDA and MATERIAL. There is no unfiltered list here; listing always
	/// requires both company and branch.
	/// </summary>
	public class GmaMateriaisConsumoRevModulo : BaseModulo
	{
		/// <summary>
		/// With a null context, DbContext must be provided some other way before use.
		/// </summary>
		public GmaMateriaisConsumoRevModulo() : base(null) { }
		public GmaMateriaisConsumoRevModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		
		#region .: CRUD :.
		/// <summary>
		/// Obtem uma lista com todos os registros de Gma Materiais Consumo Rev cujo campo<br/>
		/// EMPRESA, REVENDA igual ao enviado por parâmetro
		/// </summary>
		/// <param name="empresa">Empresa</param>
		/// <param name="revenda">Revenda</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public List<GmaMateriaisConsumoRevModel> ObterListaGmaMateriaisConsumoRev(
			int empresa,
			int revenda,
			IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						MATERIAL Material,
						QTD_CONTABIL QtdContabil,
						QTD_REQUISITADA QtdRequisitada,
						CUSTO Custo,
						QTD_COTACAO QtdCotacao,
						LOCACAO_ZONA_A LocacaoZonaA,
						LOCACAO_ESTANTE_A LocacaoEstanteA,
						LOCACAO_PRATELEIRA_A LocacaoPrateleiraA,
						LOCACAO_NUMERO_A LocacaoNumeroA,
						LOCACAO_RUA_A LocacaoRuaA,
						QTD_TRANSFERENCIA QtdTransferencia,
						QTD_CONFERENCIA QtdConferencia,
						QTD_PEDIDA QtdPedida,
						ORIGEM Origem,
						NIVEL_MINIMO NivelMinimo,
						GRUPO_APROVADOR_SOLICITACAO GrupoAprovadorSolicitacao,
						GRUPO_APROVADOR_APROVACAO GrupoAprovadorAprovacao
					FROM GMA_MATERIAIS_CONSUMO_REV
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			// Both anonymous property names must match the lowercase bind variables ":empresa" and
			// ":revenda".
			return DbContext.ObterLista<GmaMateriaisConsumoRevModel>(sql, new
			{
				empresa = empresa,
				revenda = revenda,
			}, transaction);
		}
		
		/// <summary>
		/// Obtem um registro único de Gma Materiais Consumo Rev de acordo com o identificador de registro informado
		/// </summary>
		/// <param name="identificadorRegistro">Parâmetro que contém qual o registro (GmaMateriaisConsumoRevModel) que será obtido</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public GmaMateriaisConsumoRevModel ObterRegistroGmaMateriaisConsumoRev(GmaMateriaisConsumoRevBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						MATERIAL Material,
						QTD_CONTABIL QtdContabil,
						QTD_REQUISITADA QtdRequisitada,
						CUSTO Custo,
						QTD_COTACAO QtdCotacao,
						LOCACAO_ZONA_A LocacaoZonaA,
						LOCACAO_ESTANTE_A LocacaoEstanteA,
						LOCACAO_PRATELEIRA_A LocacaoPrateleiraA,
						LOCACAO_NUMERO_A LocacaoNumeroA,
						LOCACAO_RUA_A LocacaoRuaA,
						QTD_TRANSFERENCIA QtdTransferencia,
						QTD_CONFERENCIA QtdConferencia,
						QTD_PEDIDA QtdPedida,
						ORIGEM Origem,
						NIVEL_MINIMO NivelMinimo,
						GRUPO_APROVADOR_SOLICITACAO GrupoAprovadorSolicitacao,
						GRUPO_APROVADOR_APROVACAO GrupoAprovadorAprovacao
					FROM GMA_MATERIAIS_CONSUMO_REV 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND MATERIAL = :Material";

			// The identifier must carry Empresa, Revenda and Material; all three are needed to
			// select a single row.
			return DbContext.Obter<GmaMateriaisConsumoRevModel>(sql, identificadorRegistro, transaction);
		}
		
		/// <summary>
		/// Insere um registro em GmaMateriaisConsumoRev no banco
		/// </summary>
		/// <param name="registro">Registro (GmaMateriaisConsumoRevModel) que será insertido</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public string CriaRegistroGmaMateriaisConsumoRev(GmaMateriaisConsumoRevModel registro, IDbTransaction transaction = null)
		{
			// The column list and the VALUES list must stay aligned one to one in the same order.
			string sql = @"INSERT INTO GMA_MATERIAIS_CONSUMO_REV (
					EMPRESA,
					REVENDA,
					MATERIAL,
					QTD_CONTABIL,
					QTD_REQUISITADA,
					CUSTO,
					QTD_COTACAO,
					LOCACAO_ZONA_A,
					LOCACAO_ESTANTE_A,
					LOCACAO_PRATELEIRA_A,
					LOCACAO_NUMERO_A,
					LOCACAO_RUA_A,
					QTD_TRANSFERENCIA,
					QTD_CONFERENCIA,
					QTD_PEDIDA,
					ORIGEM,
					NIVEL_MINIMO,
					GRUPO_APROVADOR_SOLICITACAO,
					GRUPO_APROVADOR_APROVACAO)
					VALUES (
					:Empresa,
					:Revenda,
					:Material,
					:QtdContabil,
					:QtdRequisitada,
					:Custo,
					:QtdCotacao,
					:LocacaoZonaA,
					:LocacaoEstanteA,
					:LocacaoPrateleiraA,
					:LocacaoNumeroA,
					:LocacaoRuaA,
					:QtdTransferencia,
					:QtdConferencia,
					:QtdPedida,
					:Origem,
					:NivelMinimo,
					:GrupoAprovadorSolicitacao,
					:GrupoAprovadorAprovacao)";

			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}
		
		/// <summary>
		/// Atualiza um registro em GmaMateriaisConsumoRev no banco
		/// </summary>
		/// <param name="registro">Registro (GmaMateriaisConsumoRevModel) que será atualizado</param>
		/// <param name="identificadorRegistro">Parâmetro que contém qual o registro (GmaMateriaisConsumoRevModel) que será atualizado</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public string AlteraRegistroGmaMateriaisConsumoRev(GmaMateriaisConsumoRevModel registro, GmaMateriaisConsumoRevBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// All three key columns are updatable; the WHERE matches the old composite key through
			// the Original-prefixed values, so a record can be moved to another company, branch or
			// material code.
			string sql = @"UPDATE GMA_MATERIAIS_CONSUMO_REV SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						MATERIAL = :Material,
						QTD_CONTABIL = :QtdContabil,
						QTD_REQUISITADA = :QtdRequisitada,
						CUSTO = :Custo,
						QTD_COTACAO = :QtdCotacao,
						LOCACAO_ZONA_A = :LocacaoZonaA,
						LOCACAO_ESTANTE_A = :LocacaoEstanteA,
						LOCACAO_PRATELEIRA_A = :LocacaoPrateleiraA,
						LOCACAO_NUMERO_A = :LocacaoNumeroA,
						LOCACAO_RUA_A = :LocacaoRuaA,
						QTD_TRANSFERENCIA = :QtdTransferencia,
						QTD_CONFERENCIA = :QtdConferencia,
						QTD_PEDIDA = :QtdPedida,
						ORIGEM = :Origem,
						NIVEL_MINIMO = :NivelMinimo,
						GRUPO_APROVADOR_SOLICITACAO = :GrupoAprovadorSolicitacao,
						GRUPO_APROVADOR_APROVACAO = :GrupoAprovadorAprovacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND MATERIAL = :OriginalMaterial";

			try
			{
				// The update model supplies both the new values and the OriginalEmpresa,
				// OriginalRevenda and OriginalMaterial bind values. If no row matches the original
				// key, a message is returned rather than an exception.
				if (DbContext.Execute(sql, new GmaMateriaisConsumoRevUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception ex)
			{
				// Errors are rethrown as BeltaroException with code 412 and the inner exception
				// text appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GMA_MATERIAIS_CONSUMO_REV'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
			}
		}
		
		/// <summary>
		/// Exclui um registro em GmaMateriaisConsumoRev no banco
		/// </summary>
		public string ExcluiRegistroGmaMateriaisConsumoRev(
			int Empresa,
			int Revenda,
			int Material,
			IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMA_MATERIAIS_CONSUMO_REV WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND MATERIAL = :Material";

			try
			{
				// Only the three key properties are filled, because the DELETE binds just those;
				// the other model fields are not used.
				int rows = DbContext.Execute(sql, new GmaMateriaisConsumoRevModel()
				{
					Empresa = Empresa,
					Revenda = Revenda,
					Material = Material,
				}, transaction);

				if (rows > 0)
				{
					return rows + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'GMA_MATERIAIS_CONSUMO_REV'." + ex.ToString(), null, 412);
			}

		}
		#endregion.
		
	}
}
