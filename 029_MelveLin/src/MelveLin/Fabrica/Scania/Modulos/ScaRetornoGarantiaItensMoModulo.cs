/*
 * Reads and writes rows of SCA_RETORNO_GARANTIA_ITENS_MO through the DbContext inherited from
 * BaseModulo, with one SQL statement per method. Every method takes an optional transaction and
 * passes it straight to the context, so a caller can group several calls into one unit of work.
 * The queries alias each column to a model property name, and the write placeholders use those
 * same names. Writes turn the affected-row count into a Portuguese status message instead of
 * returning the count. The custom lookups find rows by ID_RETORNO_GARANTIA plus MAODEOBRA,
 * optionally narrowed by sequence and EXTOWID_MO, and the scalar ones return 0 when their query
 * yields null.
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
    public class ScaRetornoGarantiaItensMoModulo : BaseModulo
	{
        /// <summary>
        /// The parameterless form passes a null context on to the other constructor and so to
        /// BaseModulo.
        /// </summary>
        public ScaRetornoGarantiaItensMoModulo() : this(null) { }
        public ScaRetornoGarantiaItensMoModulo(IMelveLinDbContext dbContext)
            : base(dbContext) { }



		/// <summary>
		/// No filter is applied, so every row of the table is loaded in one call, with the column
		/// aliases mapping to the model properties.
		/// </summary>
		public List<ScaRetornoGarantiaItensMoModel> ObterListaScaRetornoGarantiaItensMo(System.Data.IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_MO IdRetornoGarantiaItensMo,
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						MAODEOBRA Maodeobra,
						DES_MAODEOBRA DesMaodeobra,
						QTD_RECLAMADA_MO QtdReclamadaMo,
						QTD_APROVADA_MO QtdAprovadaMo,
						VLR_RECLAMADA_MO VlrReclamadaMo,
						VLR_APROVADA_MO VlrAprovadaMo,
						FATOR_MO FatorMo,
						SEQ_ITEM_MO SeqItemMo,
						EXTOWID_MO ExtowidMo
					FROM SCA_RETORNO_GARANTIA_ITENS_MO";

			var registros = base.DbContext.ObterLista<ScaRetornoGarantiaItensMoModel>(sql, new {}, transaction);

			return registros;
		}

		/// <summary>
		/// Only the IdRetornoGarantiaItensMo of identificadorRegistro is used, to fill the
		/// :IdRetornoGarantiaItensMo placeholder.
		/// </summary>
		public ScaRetornoGarantiaItensMoModel ObterRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_MO IdRetornoGarantiaItensMo,
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						MAODEOBRA Maodeobra,
						DES_MAODEOBRA DesMaodeobra,
						QTD_RECLAMADA_MO QtdReclamadaMo,
						QTD_APROVADA_MO QtdAprovadaMo,
						VLR_RECLAMADA_MO VlrReclamadaMo,
						VLR_APROVADA_MO VlrAprovadaMo,
						FATOR_MO FatorMo,
						SEQ_ITEM_MO SeqItemMo,
						EXTOWID_MO ExtowidMo
					FROM SCA_RETORNO_GARANTIA_ITENS_MO 
					WHERE 
						ID_RETORNO_GARANTIA_ITENS_MO = :IdRetornoGarantiaItensMo";
			
			var registro = base.DbContext.Obter<ScaRetornoGarantiaItensMoModel>(sql, identificadorRegistro, transaction);

			return registro;
		}

		/// <summary>
		/// The placeholders carry the property names of registro, so renaming a model property
		/// means changing this SQL as well. This method has no try/catch, so a database error
		/// reaches the caller unwrapped, unlike update and delete.
		/// </summary>
		public string CriaRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoModel registro, System.Data.IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO SCA_RETORNO_GARANTIA_ITENS_MO (
					ID_RETORNO_GARANTIA_ITENS_MO,
					ID_RETORNO_GARANTIA,
					MAODEOBRA,
					DES_MAODEOBRA,
					QTD_RECLAMADA_MO,
					QTD_APROVADA_MO,
					VLR_RECLAMADA_MO,
					VLR_APROVADA_MO,
					FATOR_MO,
					SEQ_ITEM_MO,
					EXTOWID_MO)
					VALUES (
					:IdRetornoGarantiaItensMo,
					:IdRetornoGarantia,
					:Maodeobra,
					:DesMaodeobra,
					:QtdReclamadaMo,
					:QtdAprovadaMo,
					:VlrReclamadaMo,
					:VlrAprovadaMo,
					:FatorMo,
					:SeqItemMo,
					:ExtowidMo)";

			var linhasAfetadas = base.DbContext.Execute(sql, registro, transaction);

			// Zero affected rows gives the "nothing saved" message instead of an exception, so
			// callers must check the text to tell the two outcomes apart.
			if (linhasAfetadas > 0) {
				return $"Registro gravado com sucesso";
			} else {
				return $"Nenhum registro foi gravado";
			}
		}

		/// <summary>
		/// The SET list includes the key column and the WHERE uses the separate
		/// :OriginalIdRetornoGarantiaItensMo placeholder. This lets the row found by its old key be
		/// given a new key, with both values supplied by the update model built from registro and
		/// identificadorRegistro.
		/// </summary>
		public string AlteraRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoModel registro, ScaRetornoGarantiaItensMoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
		{
			var sql = @"UPDATE SCA_RETORNO_GARANTIA_ITENS_MO SET 
						ID_RETORNO_GARANTIA_ITENS_MO = :IdRetornoGarantiaItensMo,
						ID_RETORNO_GARANTIA = :IdRetornoGarantia,
						MAODEOBRA = :Maodeobra,
						DES_MAODEOBRA = :DesMaodeobra,
						QTD_RECLAMADA_MO = :QtdReclamadaMo,
						QTD_APROVADA_MO = :QtdAprovadaMo,
						VLR_RECLAMADA_MO = :VlrReclamadaMo,
						VLR_APROVADA_MO = :VlrAprovadaMo,
						FATOR_MO = :FatorMo,
						SEQ_ITEM_MO = :SeqItemMo,
						EXTOWID_MO = :ExtowidMo
					WHERE
						ID_RETORNO_GARANTIA_ITENS_MO = :OriginalIdRetornoGarantiaItensMo";

			try	{
				var parametros = new ScaRetornoGarantiaItensMoUpdateModel(registro, identificadorRegistro);
				var linhasAfetadas = base.DbContext.Execute(sql, parametros, transaction);

				if (linhasAfetadas > 0) {
					return $"Registro atualizado com sucesso";
				} else {
					return $"Nenhum registro foi atualizado";
				}
			} catch (Exception ex) {
				// Any failure, including a constraint violation, is rethrown as BeltaroException
				// with the full text of the original exception appended to the message.
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_RETORNO_GARANTIA_ITENS_MO'. " +
					$"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

        public string ExcluiRegistroScaRetornoGarantiaItensMo(long IdRetornoGarantiaItensMo, System.Data.IDbTransaction transaction = null)
		{
			var sql = "DELETE FROM SCA_RETORNO_GARANTIA_ITENS_MO WHERE ID_RETORNO_GARANTIA_ITENS_MO = :IdRetornoGarantiaItensMo";

			try	{
				// A model with only the key set is created just to supply the
				// :IdRetornoGarantiaItensMo parameter.
				var linhasAfetadas = base.DbContext.Execute(sql, new ScaRetornoGarantiaItensMoModel{ IdRetornoGarantiaItensMo = IdRetornoGarantiaItensMo }, transaction);
				if (linhasAfetadas > 0) {
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				} else {
					return $"Nenhum registro foi excluído.";
				}
			} catch (Exception ex) {
				throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_RETORNO_GARANTIA_ITENS_MO'." + ex.ToString());
			}
		}

        #region Métodos Personalizados

        /// <summary>
        /// Only the key column is selected, so the returned model has just IdRetornoGarantiaItensMo
        /// filled in by this query.
        /// </summary>
        public ScaRetornoGarantiaItensMoBaseModel ObterIdGarantiaItensMoScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensBuscaItemMoRequest identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						ID_RETORNO_GARANTIA_ITENS_MO IdRetornoGarantiaItensMo
					FROM SCA_RETORNO_GARANTIA_ITENS_MO 
					WHERE 
						ID_RETORNO_GARANTIA = :IdRetornoGarantia AND MAODEOBRA = :Maodeobra";

            var registro = base.DbContext.Obter<ScaRetornoGarantiaItensMoModel>(sql, identificadorRegistro, transaction);
            return registro;
        }

        public double RetornaValorAprovadoScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensBuscaItemMoRequest identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            var sql = @"SELECT VLR_APROVADA_MO VlrAprovadaMo
                          FROM SCA_RETORNO_GARANTIA_ITENS_MO
                         WHERE ID_RETORNO_GARANTIA = :IdRetornoGarantia
                           AND MAODEOBRA = :Maodeobra";

            // A null result becomes 0, so a caller cannot tell a zero approved value apart from a
            // missing row or a NULL column.
            var registro = base.DbContext.ObterScalar<double?>(sql, identificadorRegistro, transaction);
            return registro.GetValueOrDefault(0);
        }

        public long ObterScaRetornoGarantiaItensMoIdPorMoSeqRowid(ScaRetornoGarantiaItensMoRequest request, System.Data.IDbTransaction transaction = null)
        {
			var sql = @"SELECT ID_RETORNO_GARANTIA_ITENS_MO IdRetornoGarantiaItensMo
					      FROM SCA_RETORNO_GARANTIA_ITENS_MO 
					     WHERE ID_RETORNO_GARANTIA = :IdRetornoGarantia
                           AND MAODEOBRA = :Maodeobra
                           AND SEQ_ITEM_MO = :SeqItemMo
						   AND EXTOWID_MO = :ExtowidMo";

			// All four columns must match. A result of 0 signals that no id was found.
			var registro = base.DbContext.ObterScalar<long?>(sql, request, transaction);
			return registro.GetValueOrDefault(0);
		}
		#endregion
	}
}
