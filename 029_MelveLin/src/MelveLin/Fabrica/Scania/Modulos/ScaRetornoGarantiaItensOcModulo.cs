/*
 * Reads and writes rows of SCA_RETORNO_GARANTIA_ITENS_OC through the DbContext inherited from
 * BaseModulo, one SQL statement per method. Every method forwards its optional transaction to the
 * context, so several calls can share one unit of work. The column aliases in the queries match
 * the model property names, and the write placeholders reuse those names. Inserts, updates and
 * deletes return a Portuguese message chosen by the affected-row count. The custom lookups locate
 * a row by ID_RETORNO_GARANTIA plus TIPO_CUSTO_MO, optionally narrowed by sequence and
 * EXTROWID_CUSTO_MO.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Scania.Modulos
{
    public class ScaRetornoGarantiaItensOcModulo : BaseModulo
	{
        /// <summary>
        /// Chains to the context constructor with null, which is then handed to BaseModulo.
        /// </summary>
        public ScaRetornoGarantiaItensOcModulo() : this(null) { }
        public ScaRetornoGarantiaItensOcModulo(IMelveLinDbContext dbContext)
            : base(dbContext) { }



		/// <summary>
		/// The query has no WHERE clause, so the whole table is returned in one list.
		/// </summary>
		public List<ScaRetornoGarantiaItensOcModel> ObterListaScaRetornoGarantiaItensOc(System.Data.IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_OC IdRetornoGarantiaItensOc,
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						TIPO_CUSTO_MO TipoCustoMo,
						DESC_CUSTO_MO DescCustoMo,
						VLR_CUSTO_RECLAMADA_MO VlrCustoReclamadaMo,
						VLR_CUSTO_APROVADA_MO VlrCustoAprovadaMo,
						FATOR_CUSTO_MO FatorCustoMo,
						SEQ_ITEM_CUSTO_MO SeqItemCustoMo,
						EXTROWID_CUSTO_MO ExtrowidCustoMo
					FROM SCA_RETORNO_GARANTIA_ITENS_OC";

			var registros = base.DbContext.ObterLista<ScaRetornoGarantiaItensOcModel>(sql, new {}, transaction);

			return registros;
		}

		/// <summary>
		/// The lookup uses only IdRetornoGarantiaItensOc taken from identificadorRegistro.
		/// </summary>
		public ScaRetornoGarantiaItensOcModel ObterRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_OC IdRetornoGarantiaItensOc,
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						TIPO_CUSTO_MO TipoCustoMo,
						DESC_CUSTO_MO DescCustoMo,
						VLR_CUSTO_RECLAMADA_MO VlrCustoReclamadaMo,
						VLR_CUSTO_APROVADA_MO VlrCustoAprovadaMo,
						FATOR_CUSTO_MO FatorCustoMo,
						SEQ_ITEM_CUSTO_MO SeqItemCustoMo,
						EXTROWID_CUSTO_MO ExtrowidCustoMo
					FROM SCA_RETORNO_GARANTIA_ITENS_OC 
					WHERE 
						ID_RETORNO_GARANTIA_ITENS_OC = :IdRetornoGarantiaItensOc";
			
			var registro = base.DbContext.Obter<ScaRetornoGarantiaItensOcModel>(sql, identificadorRegistro, transaction);

			return registro;
		}

		/// <summary>
		/// Each placeholder must match a property of registro. Errors are not caught here and reach
		/// the caller as raised.
		/// </summary>
		public string CriaRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcModel registro, System.Data.IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO SCA_RETORNO_GARANTIA_ITENS_OC (
					ID_RETORNO_GARANTIA_ITENS_OC,
					ID_RETORNO_GARANTIA,
					TIPO_CUSTO_MO,
					DESC_CUSTO_MO,
					VLR_CUSTO_RECLAMADA_MO,
					VLR_CUSTO_APROVADA_MO,
					FATOR_CUSTO_MO,
					SEQ_ITEM_CUSTO_MO,
					EXTROWID_CUSTO_MO)
					VALUES (
					:IdRetornoGarantiaItensOc,
					:IdRetornoGarantia,
					:TipoCustoMo,
					:DescCustoMo,
					:VlrCustoReclamadaMo,
					:VlrCustoAprovadaMo,
					:FatorCustoMo,
					:SeqItemCustoMo,
					:ExtrowidCustoMo)";

			var linhasAfetadas = base.DbContext.Execute(sql, registro, transaction);

			// An insert that affects no rows returns a message rather than throwing.
			if (linhasAfetadas > 0) {
				return $"Registro gravado com sucesso";
			} else {
				return $"Nenhum registro foi gravado";
			}
		}

		/// <summary>
		/// The key column is in the SET list, while the WHERE matches
		/// :OriginalIdRetornoGarantiaItensOc. The update model joins the new values from registro
		/// with the old key from identificadorRegistro, so a row can be re-keyed.
		/// </summary>
		public string AlteraRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcModel registro, ScaRetornoGarantiaItensOcBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
		{
			var sql = @"UPDATE SCA_RETORNO_GARANTIA_ITENS_OC SET 
						ID_RETORNO_GARANTIA_ITENS_OC = :IdRetornoGarantiaItensOc,
						ID_RETORNO_GARANTIA = :IdRetornoGarantia,
						TIPO_CUSTO_MO = :TipoCustoMo,
						DESC_CUSTO_MO = :DescCustoMo,
						VLR_CUSTO_RECLAMADA_MO = :VlrCustoReclamadaMo,
						VLR_CUSTO_APROVADA_MO = :VlrCustoAprovadaMo,
						FATOR_CUSTO_MO = :FatorCustoMo,
						SEQ_ITEM_CUSTO_MO = :SeqItemCustoMo,
						EXTROWID_CUSTO_MO = :ExtrowidCustoMo
					WHERE
						ID_RETORNO_GARANTIA_ITENS_OC = :OriginalIdRetornoGarantiaItensOc";

			try	{
				var parametros = new ScaRetornoGarantiaItensOcUpdateModel(registro, identificadorRegistro);
				var linhasAfetadas = base.DbContext.Execute(sql, parametros, transaction);

				if (linhasAfetadas > 0) {
					return $"Registro atualizado com sucesso";
				} else {
					return $"Nenhum registro foi atualizado";
				}
			} catch (Exception ex) {
				// The failure is rewrapped as BeltaroException, with the original exception text
				// appended to the message.
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_RETORNO_GARANTIA_ITENS_OC'. " +
					$"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

        public string ExcluiRegistroScaRetornoGarantiaItensOc(long IdRetornoGarantiaItensOc, System.Data.IDbTransaction transaction = null)
		{
			var sql = "DELETE FROM SCA_RETORNO_GARANTIA_ITENS_OC WHERE ID_RETORNO_GARANTIA_ITENS_OC = :IdRetornoGarantiaItensOc";

			try	{
				// A model carrying only the key is built to supply the single delete parameter.
				var linhasAfetadas = base.DbContext.Execute(sql, new ScaRetornoGarantiaItensOcModel{ IdRetornoGarantiaItensOc = IdRetornoGarantiaItensOc }, transaction);
				if (linhasAfetadas > 0) {
					// The message reports the actual number of rows removed.
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				} else {
					return $"Nenhum registro foi excluído.";
				}
			} catch (Exception ex) {
				throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_RETORNO_GARANTIA_ITENS_OC'." + ex.ToString());
			}
		}

        #region Métodos Personalizados

        /// <summary>
        /// Only IdRetornoGarantiaItensOc is selected, so no other property of the returned model is
        /// filled from this query.
        /// </summary>
        public ScaRetornoGarantiaItensOcBaseModel ObterIdGarantiaItensOcScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensBuscaItemOcRequest identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_OC IdRetornoGarantiaItensOc
					FROM SCA_RETORNO_GARANTIA_ITENS_OC 
					WHERE 
						ID_RETORNO_GARANTIA = :IdRetornoGarantia AND TIPO_CUSTO_MO = :TipoCustoMo";

            var registro = base.DbContext.Obter<ScaRetornoGarantiaItensOcModel>(sql, identificadorRegistro, transaction);
            return registro;
		}

		/// <summary>
		/// The id is matched on four columns at once.
		/// </summary>
		public long ObterScaRetornoGarantiaItensOcIdPorTipoSeqRowid(ScaRetornoGarantiaItensOcRequest request, System.Data.IDbTransaction transaction = null)
        {
			var sql = @"SELECT ID_RETORNO_GARANTIA_ITENS_OC IdRetornoGarantiaItensOc
					      FROM SCA_RETORNO_GARANTIA_ITENS_OC 
					     WHERE ID_RETORNO_GARANTIA = :IdRetornoGarantia
                           AND TIPO_CUSTO_MO = :TipoCustoMo
                           AND SEQ_ITEM_CUSTO_MO = :SeqItemCustoMo
						   AND EXTROWID_CUSTO_MO = :ExtrowidCustoMo";

			var registro = base.DbContext.ObterScalar<long?>(sql, request, transaction);
			// A null scalar is turned into 0, which callers read as "no matching row".
			return registro.GetValueOrDefault(0);
		}
		#endregion
	}
}
