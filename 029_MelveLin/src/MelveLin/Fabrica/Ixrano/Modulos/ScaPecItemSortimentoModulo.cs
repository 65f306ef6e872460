/*
 * Reads and writes rows of SCA_PEC_ITEM_SORTIMENTO through the DbContext inherited from
 * BaseModulo, with one method each to list all rows, fetch one by key, insert, update and delete.
 * Each method builds SQL with colon-prefixed named parameters and passes an object whose
 * properties supply them, along with the caller's optional transaction so several calls can share
 * one unit of work. The SELECTs alias every column to the matching ScaPecItemSortimentoModel
 * property name. Write methods turn the affected row count into a Portuguese status string, and
 * update and delete rethrow database failures as BeltaroException with the DBRestrictError code.
 */
using MelveLin.DTO.Generics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.ixrano;

namespace MelveLin.Fabrica.Ixrano.Modulos 
{
    public class ScaPecItemSortimentoModulo : BaseModulo
    {

        public ScaPecItemSortimentoModulo() : this(null)
        {
        }
        public ScaPecItemSortimentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

		/// <summary>
		/// Returns every row with no WHERE clause. The empty anonymous object supplies no
		/// parameters, and the transaction is passed through as given.
		/// </summary>
		public List<ScaPecItemSortimentoModel> ObterListaScaPecItemSortimento(IDbTransaction transaction = null)
		{
			string query = @" SELECT EMPRESA Empresa,
								REVENDA Revenda,
								ITEM_ESTOQUE ItemEstoque,
								DES_ITEM_DEN_RESUMIDA DesItemDenResumida,
								DES_ITEM_DEN_COMPLETA DesItemDenCompleta,
								DES_STATUS DesStatus,
								COD_ANALISE CodAnalise,
								QTD_EMBALAGEM_IXRANO QtdEmbalagemIxrano,
								PROCEDENCIA_IXRANO ProcedenciaIxrano,
								PESO_IXRANO PesoIxrano,
								MODELO_APLIC_IXRANO ModeloAplicIxrano,
								OBS_UTIL_IXRANO ObsUtilIxrano,
								OBS_ITEM_IXRANO ObsItemIxrano,
								ITEM_NOVO_IXRANO ItemNovoIxrano,
								QTD_SUBSTITUICAO QtdSubstituicao,
								ITEM_NOVO_OBS ItemNovoObs,
								OBS_ITEM_SUBST ObsItemSubst,
								COD_COMPONENTE_IXRANO CodComponenteIxrano,
								QTD_KIT_IXRANO QtdKitIxrano,
								COD_ITEM_MASTER CodItemMaster,
								COD_ITEM_SLAVE CodItemSlave,
								QTD_ITEM QtdItem,
								CLASSE_ITEM_IXRANO ClasseItemIxrano,
								APLICACAO_ITEM_IXRANO AplicacaoItemIxrano
						       FROM SCA_PEC_ITEM_SORTIMENTO";

			var res = DbContext.ObterLista<ScaPecItemSortimentoModel>(query, new {}, transaction);
			return res;
		}

		/// <summary>
		/// Looks the row up by its three key columns only (Empresa, Revenda, ItemEstoque), which
		/// are read from identificadorRegistro. The other columns play no part in the match.
		/// </summary>
		public ScaPecItemSortimentoModel ObterRegistroScaPecItemSortimento(ScaPecItemSortimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = @" SELECT EMPRESA Empresa,
								REVENDA Revenda,
								ITEM_ESTOQUE ItemEstoque,
								DES_ITEM_DEN_RESUMIDA DesItemDenResumida,
								DES_ITEM_DEN_COMPLETA DesItemDenCompleta,
								DES_STATUS DesStatus,
								COD_ANALISE CodAnalise,
								QTD_EMBALAGEM_IXRANO QtdEmbalagemIxrano,
								PROCEDENCIA_IXRANO ProcedenciaIxrano,
								PESO_IXRANO PesoIxrano,
								MODELO_APLIC_IXRANO ModeloAplicIxrano,
								OBS_UTIL_IXRANO ObsUtilIxrano,
								OBS_ITEM_IXRANO ObsItemIxrano,
								ITEM_NOVO_IXRANO ItemNovoIxrano,
								QTD_SUBSTITUICAO QtdSubstituicao,
								ITEM_NOVO_OBS ItemNovoObs,
								OBS_ITEM_SUBST ObsItemSubst,
								COD_COMPONENTE_IXRANO CodComponenteIxrano,
								QTD_KIT_IXRANO QtdKitIxrano,
								COD_ITEM_MASTER CodItemMaster,
								COD_ITEM_SLAVE CodItemSlave,
								QTD_ITEM QtdItem,
								CLASSE_ITEM_IXRANO ClasseItemIxrano,
								APLICACAO_ITEM_IXRANO AplicacaoItemIxrano
						       FROM SCA_PEC_ITEM_SORTIMENTO
						      WHERE EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque";

			var res = DbContext.Obter<ScaPecItemSortimentoModel>(query, identificadorRegistro, transaction);
			return res;
		}

		public string CriaRegistroScaPecItemSortimento(ScaPecItemSortimentoModel registro, IDbTransaction transaction = null)
		{
			// Every column, including the three key columns, is bound from the same-named
			// properties of registro.
			string query = @" INSERT INTO
								SCA_PEC_ITEM_SORTIMENTO
							(EMPRESA,
								REVENDA,
								ITEM_ESTOQUE,
								DES_ITEM_DEN_RESUMIDA,
								DES_ITEM_DEN_COMPLETA,
								DES_STATUS,
								COD_ANALISE,
								QTD_EMBALAGEM_IXRANO,
								PROCEDENCIA_IXRANO,
								PESO_IXRANO,
								MODELO_APLIC_IXRANO,
								OBS_UTIL_IXRANO,
								OBS_ITEM_IXRANO,
								ITEM_NOVO_IXRANO,
								QTD_SUBSTITUICAO,
								ITEM_NOVO_OBS,
								OBS_ITEM_SUBST,
								COD_COMPONENTE_IXRANO,
								QTD_KIT_IXRANO,
								COD_ITEM_MASTER,
								COD_ITEM_SLAVE,
								QTD_ITEM,
								CLASSE_ITEM_IXRANO,
								APLICACAO_ITEM_IXRANO)
						VALUES( :Empresa,
								:Revenda,
								:ItemEstoque,
								:DesItemDenResumida,
								:DesItemDenCompleta,
								:DesStatus,
								:CodAnalise,
								:QtdEmbalagemIxrano,
								:ProcedenciaIxrano,
								:PesoIxrano,
								:ModeloAplicIxrano,
								:ObsUtilIxrano,
								:ObsItemIxrano,
								:ItemNovoIxrano,
								:QtdSubstituicao,
								:ItemNovoObs,
								:ObsItemSubst,
								:CodComponenteIxrano,
								:QtdKitIxrano,
								:CodItemMaster,
								:CodItemSlave,
								:QtdeItem,
								:ClasseItemIxrano,
								:AplicacaoItemIxrano)";

			// Any count above zero reports success, so one inserted row gives "Registro gravado
			// com sucesso". Unlike update and delete there is no try/catch here, so a failing
			// insert, such as one on a duplicate key, reaches the caller as the raw database
			// exception.
			if (DbContext.Execute(query, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaPecItemSortimento(ScaPecItemSortimentoModel registro, ScaPecItemSortimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// A row matches only if its ITEM_NOVO_IXRANO still equals the value carried by the
			// identifier. If that column has changed since the identifier was built, or is NULL in
			// the row, no row matches and the method reports that nothing was updated rather than
			// throwing.
			string query = @"UPDATE
							SCA_PEC_ITEM_SORTIMENTO
						SET
							DES_ITEM_DEN_RESUMIDA = :DesItemDenResumida,
							DES_ITEM_DEN_COMPLETA = :DesItemDenCompleta,
							DES_STATUS = :DesStatus,
							COD_ANALISE = :CodAnalise,
							QTD_EMBALAGEM_IXRANO = :QtdEmbalagemIxrano,
							PROCEDENCIA_IXRANO = :ProcedenciaIxrano,
							PESO_IXRANO = :PesoIxrano,
							MODELO_APLIC_IXRANO = :ModeloAplicIxrano,
							OBS_UTIL_IXRANO = :ObsUtilIxrano,
							OBS_ITEM_IXRANO = :ObsItemIxrano,
							ITEM_NOVO_IXRANO = :ItemNovoIxrano,
							QTD_SUBSTITUICAO = :QtdSubstituicao,
							ITEM_NOVO_OBS = :ItemNovoObs,
							OBS_ITEM_SUBST = :ObsItemSubst,
							COD_COMPONENTE_IXRANO = :CodComponenteIxrano,
							QTD_KIT_IXRANO = :QtdKitIxrano,
							COD_ITEM_MASTER = :CodItemMaster,
							COD_ITEM_SLAVE = :CodItemSlave,
							QTD_ITEM = :QtdeItem,
							CLASSE_ITEM_IXRANO = :ClasseItemIxrano,
							APLICACAO_ITEM_IXRANO = :AplicacaoItemIxrano
						WHERE
							EMPRESA = :OriginalEmpresa
							AND REVENDA = :OriginalRevenda
							AND ITEM_ESTOQUE = :OriginalItemEstoque
							AND ITEM_NOVO_IXRANO = :OriginalItemEstoqueNovoIxrano";

				try
				{
					// Wrapping registro and identificadorRegistro in one
					// ScaPecItemSortimentoUpdateModel lets a single parameter object supply both
					// the new values and the Original* filter values. A zero count, such as when
					// no row matches the filter, returns the "nothing updated" message instead of
					// failing.
					if (DbContext.Execute(query, new ScaPecItemSortimentoUpdateModel(registro, identificadorRegistro), transaction) > 0)
						return "Registro atualizado com sucesso";
					else
						return "Nenhum registro foi atualizado";
				}
				catch(Exception ex)
				{
					// Any exception is caught, not only constraint errors, and becomes a
					// BeltaroException tagged DBRestrictError. The original exception's text is
					// appended to the message.
					throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_PEC_ITEM_SORTIMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int)BeltaroMessageResultEnum.DBRestrictError);
				}
		}

		/// <summary>
		/// Only Empresa, Revenda and ItemEstoque of registro are read. Every other field in the
		/// model is ignored for the delete.
		/// </summary>
		public string ExcluiRegistroScaPecItemSortimento(ScaPecItemSortimentoModel registro, IDbTransaction transaction = null)
		{
			string query = @"DELETE FROM SCA_PEC_ITEM_SORTIMENTO
						 WHERE EMPRESA = :Empresa
						   AND REVENDA = :Revenda
						   AND ITEM_ESTOQUE = :ItemEstoque";

				try
				{
					int res = DbContext.Execute(query, registro, transaction);

					// The count goes into the message, so deleting one row yields "1 registro(s)
					// excluído(s) com sucesso".
					if (res > 0)
						return res.ToString() + " registro(s) excluído(s) com sucesso";
					else
						return "Nenhum registro foi excluído.";

				}catch(Exception ex)
				{
					// Casting null to StackTrace picks the BeltaroException constructor overload
					// that takes a StackTrace. As in the update method, failure details survive
					// only as text in the message.
					throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_PEC_ITEM_SORTIMENTO'." + ex.ToString(), (StackTrace)null, (int)BeltaroMessageResultEnum.DBRestrictError);
				}
		}
    }
}
