/*
 * Reads and writes the item rows of a checklist table whose rows are keyed by EMPRESA, REVENDA,
 * NRO_OS and DTA_REALIZACAO, with ID and NRO_SOLICITACAO telling items apart under that key. Each
 * method builds SQL with colon-prefixed named parameters and passes it to the inherited DbContext
 * along with a model or anonymous object whose property names must match those parameters.
 * Renaming a property therefore breaks the binding. Every method passes its optional transaction
 * straight through, so a caller can run several calls as one unit. Two queries select an item's
 * latest DTA_REALIZACAO with a correlated max subquery. The write methods return Portuguese status
 * text, and update and delete wrap failures in BeltaroException with code 412.
 */
namespace MelveLin.Fabrica.VW.Modulo
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Dynamic;
	using MelveLin.ExceptionManager;
	using MelveLin.DTO.Models.Fabrica.VW;
	using MelveLin.Infra.Interfaces;
	using MelveLin.Infra.Modulos;
    using MelveLin.DTO.Models.Oficina;

	public class VwbMobChecklistCqOsItemModulo : BaseModulo
	{
		#region "Construtores"

		public VwbMobChecklistCqOsItemModulo() : this(null) { }
		public VwbMobChecklistCqOsItemModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		/// <summary>
		/// Returns every item row for one EMPRESA and REVENDA pair, across all orders and dates.
		/// The column aliases map each column onto the model property of the same name.
		/// </summary>
		public List<VwbMobChecklistCqOsItemModel> ObterListaVwbMobChecklistCqOsItem(Int32 empresa, Int32 revenda, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						DTA_REALIZACAO DtaRealizacao,
						ID Id,
						NRO_SOLICITACAO NroSolicitacao,
						SITUACAO Situacao,
						OBSERVACAO Observacao,
						AJUSTE_FEITO AjusteFeito,
						USUARIO_CQ UsuarioCq,
						MOTIVO_RETRABALHO MotivoRetrabalho,
						MECANICO Mecanico
					FROM VWB_MOB_CHECKLIST_CQ_OS_ITEM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			// The anonymous object's property names, empresa and revenda, are what bind the
			// lowercase :empresa and :revenda placeholders.
			return DbContext.ObterLista<VwbMobChecklistCqOsItemModel>(sql, new { empresa, revenda }, transaction);
		}

        /// <summary>
        /// Filters on the four key columns only, without ID or NRO_SOLICITACAO, so the row it
        /// yields is looked up by key rather than by item.
        /// </summary>
        public VwbMobChecklistCqOsItemModel ObterRegistroVwbMobChecklistCqOsItem(VwbMobChecklistCqOsItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						DTA_REALIZACAO DtaRealizacao,
						ID Id,
						NRO_SOLICITACAO NroSolicitacao,
						SITUACAO Situacao,
						OBSERVACAO Observacao,
						AJUSTE_FEITO AjusteFeito,
						USUARIO_CQ UsuarioCq,
						MOTIVO_RETRABALHO MotivoRetrabalho,
						MECANICO Mecanico
					FROM VWB_MOB_CHECKLIST_CQ_OS_ITEM 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND DTA_REALIZACAO = :DtaRealizacao";

			return DbContext.Obter<VwbMobChecklistCqOsItemModel>(sql, identificadorRegistro, transaction);
		}

        /// <summary>
        /// Returns the most recent recorded answer for one item of one order. The inner query finds
        /// the greatest DTA_REALIZACAO among rows with the same five identifying columns, and the
        /// outer query keeps only the row with that date. For example, if an item has rows dated
        /// day 1 and day 5, only the day 5 row comes back. UsuarioCQ holds the user's NOME from
        /// GER_USUARIO, and usuarioID keeps the raw USUARIO_CQ value.
        /// </summary>
        public ChecklistCQModel ObterChecklistItem(ObterRespostaChecklistCQModel parametros, IDbTransaction transaction = null)
        {
            var sql = @"
                            select MCOI.DTA_REALIZACAO DtaRealizacao,
                                   MCOI.SITUACAO Situacao,
                                   MCOI.OBSERVACAO Observacao,
                                   MCOI.AJUSTE_FEITO AjusteFeito,
                                   (select USU.NOME
                                    from GER_USUARIO USU
                                    where USU.USUARIO = MCOI.USUARIO_CQ) as UsuarioCQ,
                                   MCOI.USUARIO_CQ usuarioID,
                                   MCOI.MOTIVO_RETRABALHO MotivoRetrabalho,
                                   MCOI.MECANICO Mecanico
                              from VWB_MOB_CHECKLIST_CQ_OS_ITEM MCOI
                             where MCOI.EMPRESA = :Empresa
                               and MCOI.REVENDA = :Revenda
                               and MCOI.NRO_OS = :NroOs
                               and MCOI.ID = :Id
                               and MCOI.NRO_SOLICITACAO = :NroSolicitacao
                               and MCOI.DTA_REALIZACAO =
                                   (select max(MCOI1.DTA_REALIZACAO) DTA_REALIZACAO
                                      from VWB_MOB_CHECKLIST_CQ_OS_ITEM MCOI1
                                     where MCOI1.EMPRESA = MCOI.EMPRESA
                                       and MCOI1.REVENDA = MCOI.REVENDA
                                       and MCOI1.NRO_OS = MCOI.NRO_OS
                                       and MCOI1.ID = MCOI.ID
                                       and MCOI1.NRO_SOLICITACAO = MCOI.NRO_SOLICITACAO)
                            ";
            // The parametros object must expose Empresa, Revenda, NroOs, Id and NroSolicitacao to
            // fill the placeholders.
            return DbContext.Obter<ChecklistCQModel>(sql, parametros, transaction);
        }

		/// <summary>
		/// Inserts one item row with all twelve columns taken from the model's properties of the
		/// same names.
		/// </summary>
		public string CriaRegistroVwbMobChecklistCqOsItem(VwbMobChecklistCqOsItemModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO VWB_MOB_CHECKLIST_CQ_OS_ITEM (
					EMPRESA,
					REVENDA,
					NRO_OS,
					DTA_REALIZACAO,
					ID,
					NRO_SOLICITACAO,
					SITUACAO,
					OBSERVACAO,
					AJUSTE_FEITO,
					USUARIO_CQ,
					MOTIVO_RETRABALHO,
					MECANICO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:DtaRealizacao,
					:Id,
					:NroSolicitacao,
					:Situacao,
					:Observacao,
					:AjusteFeito,
					:UsuarioCq,
					:MotivoRetrabalho,
					:Mecanico)";
			// Execute returns the affected row count. Any positive count yields the success text,
			// and zero yields the "nothing written" text.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The key columns are updated too, so a row can be moved to a new key; the Original*
		/// parameters in the WHERE clause locate the row by its old key, and ID and NRO_SOLICITACAO
		/// pick the single item row under that key.
		/// </summary>
		public string AlteraRegistroVwbMobChecklistCqOsItem(VwbMobChecklistCqOsItemModel registro, VwbMobChecklistCqOsItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE VWB_MOB_CHECKLIST_CQ_OS_ITEM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						DTA_REALIZACAO = :DtaRealizacao,
						ID = :Id,
						NRO_SOLICITACAO = :NroSolicitacao,
						SITUACAO = :Situacao,
						OBSERVACAO = :Observacao,
						AJUSTE_FEITO = :AjusteFeito,
						USUARIO_CQ = :UsuarioCq,
						MOTIVO_RETRABALHO = :MotivoRetrabalho,
						MECANICO = :Mecanico
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND DTA_REALIZACAO = :OriginalDtaRealizacao
					AND ID = :Id
					AND NRO_SOLICITACAO = :NroSolicitacao";
			try
			{
					// The combined parameter object must supply both the new values and the
					// Original* properties that the WHERE clause names. That is why registro and
					// identificadorRegistro are merged before execution.
					if (DbContext.Execute(sql, new VwbMobChecklistCqOsItemUpdateModel(registro, identificadorRegistro), transaction) > 0)
					{
						return "Registro atualizado com sucesso";
					}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
			 	// Any exception becomes a BeltaroException with code 412. Its message ends with
			 	// the full text of the original exception, including its stack trace.
			 	throw new BeltaroException(string.Concat("Erro ao atualizar registro na tabela 'VWB_MOB_CHECKLIST_CQ_OS_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.", e.ToString()), "", null, 412, "", null);
			}
		}

		/// <summary>
		/// Deletes by the four key columns only, so every item row recorded under that key is
		/// removed in one statement.
		/// </summary>
		public string ExcluiRegistroVwbMobChecklistCqOsItem(Int32 Empresa, Int32 Revenda, Int32 NroOs, DateTime DtaRealizacao, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM VWB_MOB_CHECKLIST_CQ_OS_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND DTA_REALIZACAO = :DtaRealizacao";
			try
			{
				// The model serves only as a parameter carrier here, and only its four key
				// properties are set.
				var retorno = DbContext.Execute(sql, new VwbMobChecklistCqOsItemModel { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, DtaRealizacao = DtaRealizacao }, transaction);
				if (retorno > 0)
				{
					// The message carries the actual count. For example, three item rows under the
					// key give "3 registro(s) excluído(s) com sucesso".
					return (retorno + " registro(s) excluído(s) com sucesso");
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception e)
			{
				// Same wrapping as the update path, with code 412 and the original exception text
				// appended, but through a shorter constructor overload.
				throw new BeltaroException(string.Concat("Erro ao excluir registro na tabela 'VWB_MOB_CHECKLIST_CQ_OS_ITEM'.", e.ToString()), null, 412, "", null);
			}
		}

        /// <summary>
        /// Every row the query returns has NRO_OS equal to the NroOs argument. For a positive
        /// NroOs, the result is true whenever the order has at least one item row; for NroOs of
        /// zero or less, it is false either way.
        /// </summary>
        public bool VerificaPrimeiroRegistro(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
        {
            var sql = @"select MCOI.NRO_OS
                              from VWB_MOB_CHECKLIST_CQ_OS_ITEM MCOI
                             where MCOI.EMPRESA = :Empresa
                               and MCOI.REVENDA = :Revenda
                               and MCOI.NRO_OS = :NroOs";

            var retorno = DbContext.ObterScalar<int>(sql, new { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs }, transaction);
            return retorno > 0;
        }

		/// <summary>
		/// Reads SITUACAO from the latest row of the item whose ID and NRO_SOLICITACAO are both 0.
		/// The correlated max subquery picks the newest DTA_REALIZACAO for that same item.
		/// </summary>
		public char? ObterSituacaoTesteRodagem(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
        {
			var sql = @"select MCOI.SITUACAO
	                from VWB_MOB_CHECKLIST_CQ_OS_ITEM MCOI
	                where 
					MCOI.EMPRESA = :Empresa
					and MCOI.REVENDA = :Revenda
					and MCOI.NRO_OS = :NroOs
	                and MCOI.ID = 0
	                and MCOI.NRO_SOLICITACAO = 0
	                and MCOI.DTA_REALIZACAO = (
		                SELECT max(MCOI1.DTA_REALIZACAO)
		                from VWB_MOB_CHECKLIST_CQ_OS_ITEM MCOI1
		                where MCOI.EMPRESA = MCOI1.EMPRESA
		                and MCOI.REVENDA = MCOI1.REVENDA
		                and MCOI.NRO_OS = MCOI1.NRO_OS
		                and MCOI.ID = MCOI1.ID
		                and MCOI.NRO_SOLICITACAO = MCOI1.NRO_SOLICITACAO
	                )";

			// The nullable char lets the caller tell an absent value apart from a stored one.
			var retorno = DbContext.ObterScalar<char?>(sql, new { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs }, transaction);            
            return retorno;
        }
    }
}
