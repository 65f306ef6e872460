/*
 * Reads and writes rows of the SCA_RECEBIMENTO_NF_PECA table, one row per stock item of a received
 * invoice, through the DbContext inherited from BaseModulo. It offers two list queries, one
 * unfiltered and one filtered by company and dealer, a single-row fetch, insert, update and
 * delete. Each method pairs a fixed SQL text of colon-prefixed bind names with an object whose
 * property names match them, plus an optional transaction for grouping calls. Single-row fetch,
 * update and delete all match on EMPRESA, REVENDA, SERIE_NOTA_FISCAL, NUMERO_NOTA_FISCAL and
 * ITEM_ESTOQUE. Writes return a message string describing whether any row was affected.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaRecebimentoNfPecaModulo : BaseModulo
	{
		public ScaRecebimentoNfPecaModulo() : this(null) { }
		public ScaRecebimentoNfPecaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Has no WHERE clause and returns every row in the table, so an empty anonymous object is
		/// passed because there are no placeholders to bind.
		/// </summary>
		public List<ScaRecebimentoNfPecaModel> ObterListaScaRecebimentoNfPeca(IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						DATA_EMISSAO DataEmissao,
						SCA_CFOP ScaCfop,
						COD_TRANSPORTADORA CodTransportadora,
						SCA_VIA_TRANSPORTE ScaViaTransporte,
						SCA_RES_FRETE ScaResFrete,
						CONDICAO Condicao,
						VAL_TOTAL_MERC ValTotalMerc,
						VAL_TOTAL_NF ValTotalNf,
						BASE_ICMS_SUBST BaseIcmsSubst,
						VAL_ICMS_SUBST ValIcmsSubst,
						CNPJ_EMPRESA CnpjEmpresa,
						SCA_PESO ScaPeso,
						QTD_VOLUME QtdVolume,
						SCA_PEDIDO ScaPedido,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						VAL_UNITARIO ValUnitario,
						BASE_CALC_ICMS BaseCalcIcms,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_ICMS ValIcms,
						ALIQUOTA_IPI AliquotaIpi,
						VAL_IPI ValIpi,
						PEDIDO_ORIGINAL PedidoOriginal,
						SCA_CST ScaCst,
						PACKING Packing
					FROM SCA_RECEBIMENTO_NF_PECA ";
			return DbContext.ObterLista<ScaRecebimentoNfPecaModel>(
				query, new { }, transaction, true);
		}

		/// <summary>
		/// Same column list as the unfiltered overload, restricted by the two bind names filled
		/// from the anonymous object's empresa and revenda members.
		/// </summary>
		public List<ScaRecebimentoNfPecaModel> ObterListaScaRecebimentoNfPeca(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						DATA_EMISSAO DataEmissao,
						SCA_CFOP ScaCfop,
						COD_TRANSPORTADORA CodTransportadora,
						SCA_VIA_TRANSPORTE ScaViaTransporte,
						SCA_RES_FRETE ScaResFrete,
						CONDICAO Condicao,
						VAL_TOTAL_MERC ValTotalMerc,
						VAL_TOTAL_NF ValTotalNf,
						BASE_ICMS_SUBST BaseIcmsSubst,
						VAL_ICMS_SUBST ValIcmsSubst,
						CNPJ_EMPRESA CnpjEmpresa,
						SCA_PESO ScaPeso,
						QTD_VOLUME QtdVolume,
						SCA_PEDIDO ScaPedido,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						VAL_UNITARIO ValUnitario,
						BASE_CALC_ICMS BaseCalcIcms,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_ICMS ValIcms,
						ALIQUOTA_IPI AliquotaIpi,
						VAL_IPI ValIpi,
						PEDIDO_ORIGINAL PedidoOriginal,
						SCA_CST ScaCst,
						PACKING Packing
					FROM SCA_RECEBIMENTO_NF_PECA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			return DbContext.ObterLista<ScaRecebimentoNfPecaModel>(
				query, new { empresa, revenda }, transaction, true);
		}

		/// <summary>
		/// SCA_PEDIDO is selected but not part of the match; two rows of one invoice differ by
		/// ITEM_ESTOQUE, so all five identifier fields must be set on identificadorRegistro to
		/// reach one row.
		/// </summary>
		public ScaRecebimentoNfPecaModel ObterRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						DATA_EMISSAO DataEmissao,
						SCA_CFOP ScaCfop,
						COD_TRANSPORTADORA CodTransportadora,
						SCA_VIA_TRANSPORTE ScaViaTransporte,
						SCA_RES_FRETE ScaResFrete,
						CONDICAO Condicao,
						VAL_TOTAL_MERC ValTotalMerc,
						VAL_TOTAL_NF ValTotalNf,
						BASE_ICMS_SUBST BaseIcmsSubst,
						VAL_ICMS_SUBST ValIcmsSubst,
						CNPJ_EMPRESA CnpjEmpresa,
						SCA_PESO ScaPeso,
						QTD_VOLUME QtdVolume,
						SCA_PEDIDO ScaPedido,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						VAL_UNITARIO ValUnitario,
						BASE_CALC_ICMS BaseCalcIcms,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_ICMS ValIcms,
						ALIQUOTA_IPI AliquotaIpi,
						VAL_IPI ValIpi,
						PEDIDO_ORIGINAL PedidoOriginal,
						SCA_CST ScaCst,
						PACKING Packing
					FROM SCA_RECEBIMENTO_NF_PECA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND ITEM_ESTOQUE = :ItemEstoque ";

			return DbContext.Obter<ScaRecebimentoNfPecaModel>(
				query, identificadorRegistro, transaction);
		}

		public string CriaRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaModel registro, IDbTransaction transaction = null)
		{
			// Every column is bound by name from registro; totals and tax columns are stored
			// exactly as supplied, and nothing here derives VAL_ICMS from BASE_CALC_ICMS and
			// ALIQUOTA_ICMS or checks the totals.
			var query = @"INSERT INTO SCA_RECEBIMENTO_NF_PECA (
					EMPRESA,
					REVENDA,
					SERIE_NOTA_FISCAL,
					NUMERO_NOTA_FISCAL,
					DATA_EMISSAO,
					SCA_CFOP,
					COD_TRANSPORTADORA,
					SCA_VIA_TRANSPORTE,
					SCA_RES_FRETE,
					CONDICAO,
					VAL_TOTAL_MERC,
					VAL_TOTAL_NF,
					BASE_ICMS_SUBST,
					VAL_ICMS_SUBST,
					CNPJ_EMPRESA,
					SCA_PESO,
					QTD_VOLUME,
					SCA_PEDIDO,
					ITEM_ESTOQUE,
					QUANTIDADE,
					VAL_UNITARIO,
					BASE_CALC_ICMS,
					ALIQUOTA_ICMS,
					VAL_ICMS,
					ALIQUOTA_IPI,
					VAL_IPI,
					PEDIDO_ORIGINAL,
					SCA_CST,
					PACKING)
					VALUES (
					:Empresa,
					:Revenda,
					:SerieNotaFiscal,
					:NumeroNotaFiscal,
					:DataEmissao,
					:ScaCfop,
					:CodTransportadora,
					:ScaViaTransporte,
					:ScaResFrete,
					:Condicao,
					:ValTotalMerc,
					:ValTotalNf,
					:BaseIcmsSubst,
					:ValIcmsSubst,
					:CnpjEmpresa,
					:ScaPeso,
					:QtdVolume,
					:ScaPedido,
					:ItemEstoque,
					:Quantidade,
					:ValUnitario,
					:BaseCalcIcms,
					:AliquotaIcms,
					:ValIcms,
					:AliquotaIpi,
					:ValIpi,
					:PedidoOriginal,
					:ScaCst,
					:Packing)";

			// Without a try block, a database error such as a duplicate five-column key reaches
			// the caller unwrapped, unlike update and delete.
			if(DbContext.Execute(query, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaModel registro, 
			ScaRecebimentoNfPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// All five key columns appear in SET, so an update can re-key a row: with
			// identificadorRegistro.ItemEstoque 5 and registro.ItemEstoque 7, the WHERE finds item
			// 5 on that invoice and rewrites it as item 7.
			var query = @"UPDATE SCA_RECEBIMENTO_NF_PECA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						ITEM_ESTOQUE = :ItemEstoque,
						DATA_EMISSAO = :DataEmissao,
						SCA_CFOP = :ScaCfop,
						COD_TRANSPORTADORA = :CodTransportadora,
						SCA_VIA_TRANSPORTE = :ScaViaTransporte,
						SCA_RES_FRETE = :ScaResFrete,
						CONDICAO = :Condicao,
						VAL_TOTAL_MERC = :ValTotalMerc,
						VAL_TOTAL_NF = :ValTotalNf,
						BASE_ICMS_SUBST = :BaseIcmsSubst,
						VAL_ICMS_SUBST = :ValIcmsSubst,
						CNPJ_EMPRESA = :CnpjEmpresa,
						SCA_PESO = :ScaPeso,
						QTD_VOLUME = :QtdVolume,
						SCA_PEDIDO = :ScaPedido,						
						QUANTIDADE = :Quantidade,
						VAL_UNITARIO = :ValUnitario,
						BASE_CALC_ICMS = :BaseCalcIcms,
						ALIQUOTA_ICMS = :AliquotaIcms,
						VAL_ICMS = :ValIcms,
						ALIQUOTA_IPI = :AliquotaIpi,
						VAL_IPI = :ValIpi,
						PEDIDO_ORIGINAL = :PedidoOriginal,
						SCA_CST = :ScaCst,
						PACKING = :Packing
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND ITEM_ESTOQUE = :OriginalItemEstoque";
			try
			{
				// The :Original* names in the WHERE must come from the combined update model,
				// which has to expose the identifier's five values under those names alongside the
				// new column values.
				if(DbContext.Execute(query, new ScaRecebimentoNfPecaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
                // Any failure is rethrown as BeltaroException with code 412, and the full
                // exception text, stack trace included, is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_RECEBIMENTO_NF_PECA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + $"{ex}", "", null, 412, "", null);
			}
		}

		/// <summary>
		/// The parameter types follow the key columns as bound: the series is a string and the
		/// invoice number a long, while company, dealer and item are ints.
		/// </summary>
		public string ExcluiRegistroScaRecebimentoNfPeca(int Empresa, int Revenda, string SerieNotaFiscal, long NumeroNotaFiscal, int ItemEstoque, IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM SCA_RECEBIMENTO_NF_PECA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND ITEM_ESTOQUE = :ItemEstoque ";
			try
			{
				// A model is created only to carry the five key values; the DELETE binds nothing
				// else, and when more than one row matches, the message reports that count.
				var linhas = DbContext.Execute(query, new ScaRecebimentoNfPecaModel() { Empresa = Empresa, Revenda = Revenda, SerieNotaFiscal = SerieNotaFiscal, NumeroNotaFiscal = NumeroNotaFiscal, ItemEstoque = ItemEstoque }, transaction);
				if(linhas > 0)
					return $"{linhas} registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch(Exception e)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_RECEBIMENTO_NF_PECA'." + $"{e}", null, 412, "", null);
			}
		}
	}
}
