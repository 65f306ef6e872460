/*
 * Reads and writes PEC_MOV_GEST_DESCARTE rows and works out the outstanding balances behind them.
 * Each method builds SQL text and hands it to the inherited DbContext together with a model or
 * filter object whose properties fill the :named parameters. Any optional transaction is passed
 * through unchanged. The two balance queries join the movement rows to the invoice header, invoice
 * items, stock item, group and dealer tables, then subtract the quantities recorded in
 * PEC_RECIBO_GEST_DESCARTE. Date bounds are written into the SQL as literal text through CNPUtils
 * instead of being bound as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;

using MelveLin.Utils.CNPComponentes;

using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.DTO.Models.Pecas;
using System.Diagnostics;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Pecas.Modulos
{
	public class PecMovGestDescarteModulo : BaseModulo
	{
		/// <summary>
		/// Built in the constructor from this.DbContext, so next-ID lookups use the same context as
		/// the module's queries.
		/// </summary>
		private readonly FuncoesGerais funcoesGerais;
		/// <summary>
		/// Chains to the main constructor with a null context, so both constructors run the same
		/// setup.
		/// </summary>
		public PecMovGestDescarteModulo() : this(null)
		{}

		public PecMovGestDescarteModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
			// The base constructor has already run at this point, so DbContext is set before
			// FuncoesGerais receives it.
			this.funcoesGerais = new FuncoesGerais(this.DbContext);
		}


		public List<PecMovGestDescarteModel> ObterListaPecMovGestDescarte(IDbTransaction transaction = null)
		{
			string sqlComando = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						ITEM_ESTOQUE ItemEstoque
					FROM PEC_MOV_GEST_DESCARTE";

			// The query has no parameters, so an empty object is passed and every row in the table
			// is returned.
			return this.DbContext.ObterLista<PecMovGestDescarteModel>(sqlComando, new { }, transaction);
		}

		/// <summary>
		/// Returns one figure for the whole filter: the total invoiced quantity minus the total
		/// receipted quantity over every matching invoice item.
		/// </summary>
		public double ObtemQuantidadeDespachoCarcaceiro(FiltroPecGestDescarteDespachoCarcaceiroModel filtro, IDbTransaction transaction = null)
		{
			// Both bounds are cut to midnight on the filter object itself, so the caller's filter
			// keeps the truncated dates after the call.
			filtro.DataInicial = filtro.DataInicial.Date;
			filtro.DataFinal = filtro.DataFinal.Date;
			// Only the dates are written into the SQL text; Empresa, Revenda, GrupoPecas and
			// MarcaPecas bind from filter properties with the same names.
			string dataIni = CNPUtils.PreparaSqlGravaData(filtro.DataInicial),
					dataFim = CNPUtils.PreparaSqlGravaData(filtro.DataFinal);

			// The prgd subquery totals receipts per invoice item (ORDEM) first, so each fmi row
			// meets at most one receipt row. Example: an item of 10 with receipts of 3 and 4 gives
			// 10 - 7 = 3, whereas a direct join would repeat the item and give 20 - 7 = 13. With
			// no matching rows, SUM gives NULL and COALESCE turns the result into 0.
			string sqlComando = $@" SELECT (COALESCE(SUM(fmi.QUANTIDADE),0) - COALESCE(SUM(prgd.QUANTIDADE_RECIBO),0)) Saldo
					    	FROM PEC_MOV_GEST_DESCARTE pmgd
					    	INNER JOIN FAT_MOVIMENTO_CAPA fmc ON
					    		fmc.EMPRESA = pmgd.EMPRESA
					    		AND fmc.REVENDA = pmgd.REVENDA
					    		AND fmc.NUMERO_NOTA_FISCAL = pmgd.NUMERO_NOTA_FISCAL
					    		AND fmc.SERIE_NOTA_FISCAL = pmgd.SERIE_NOTA_FISCAL
					    		AND fmc.CONTADOR = pmgd.CONTADOR
					    	INNER JOIN FAT_MOVIMENTO_ITEM fmi ON
					    		fmi.EMPRESA = fmc.EMPRESA
					    		AND fmi.REVENDA = fmc.REVENDA
					    		AND fmi.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
					    		AND fmi.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
					    		AND fmi.CONTADOR = fmc.CONTADOR
					    	INNER JOIN PEC_ITEM_ESTOQUE pie ON
					    		pie.EMPRESA = fmi.EMPRESA
					    		AND pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE
					    	INNER JOIN PEC_GRUPO pg on
					    		pg.EMPRESA = pie.EMPRESA
					    		AND pg.GRUPO = pie.GRUPO
					    		AND pg.MARCA = pie.MARCA
					    	INNER JOIN GER_REVENDA gr on
					    		gr.EMPRESA = fmc.EMPRESA
					    		AND gr.REVENDA = fmc.REVENDA		
					    	LEFT JOIN (SELECT EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, CONTADOR, ORDEM,
					    					SUM(QUANTIDADE_RECIBO) QUANTIDADE_RECIBO
					    				FROM PEC_RECIBO_GEST_DESCARTE
					    				GROUP BY EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, CONTADOR, ORDEM) prgd ON prgd.EMPRESA = pmgd.EMPRESA
					    					AND prgd.REVENDA = pmgd.REVENDA
					    					AND prgd.NUMERO_NOTA_FISCAL = pmgd.NUMERO_NOTA_FISCAL
					    					AND prgd.SERIE_NOTA_FISCAL = pmgd.SERIE_NOTA_FISCAL
					    					AND prgd.CONTADOR = pmgd.CONTADOR
					    					AND prgd.ORDEM = fmi.ORDEM
                         WHERE pmgd.EMPRESA = :Empresa
						   AND pmgd.REVENDA = :Revenda 
						   AND fmc.DTA_DOCUMENTO BETWEEN {dataIni} AND {dataFim}
						   AND pie.GRUPO = :GrupoPecas
						   AND pie.MARCA = :MarcaPecas ";

			// The single Saldo column is read as a double.
			return this.DbContext.ObterScalar<double>(sqlComando, filtro, transaction);
		}

		/// <summary>
		/// Returns one row per invoice item with its own balance, limited to items that still have
		/// Saldo above zero.
		/// </summary>
		public List<PecGestDescarteDespachoModel> ObterListaPecMovGestDescarteCompleto(FiltroPecGestDescarteDespachoModel filtro, IDbTransaction transaction = null)
		{
			// Here receipts are joined directly and then grouped by every item column.
			// fmi.QUANTIDADE is a grouping column, so it counts once while SUM adds up all of that
			// item's receipts. Example: 10 with receipts of 3 and 7 gives Saldo 0, and the outer
			// WHERE drops the item.
			string sqlComando = @" SELECT Empresa,
					    		Revenda,
					    		NumeroNotaFiscal,
					    		SerieNotaFiscal,
								TipoTransacao,
					    		DtaDocumentoNF,
					    		Contador,
					    		OrdemItemNf,	
					    		NomeCliente,
								Cliente,
					    		RazaoSocial,
					    		Grupo,
					    		DesGrupo,
					    		Marca,
					    		ItemEstoque,
					    		DesItemEstoque,
					    		Quantidade,
					    		UnidadeMedida,
					    		Saldo
						   FROM (
								SELECT fmc.Empresa,
					    		fmc.Revenda,
					    		fmc.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					    		fmc.SERIE_NOTA_FISCAL SerieNotaFiscal,
								fmc.TIPO_TRANSACAO TipoTransacao,
					    		fmc.DTA_DOCUMENTO DtaDocumentoNF,
					    		fmc.CONTADOR Contador,
					    		fmi.ORDEM OrdemItemNf,	
					    		fc.NOME NomeCliente,
								fmc.CLIENTE Cliente,
					    		gr.RAZAO_SOCIAL RazaoSocial,
					    		pg.GRUPO Grupo,
					    		pg.DES_GRUPO DesGrupo,
					    		gr.marca Marca,
					    		pie.ITEM_ESTOQUE ItemEstoque,
					    		pie.DES_ITEM_ESTOQUE DesItemEstoque,
					    		fmi.QUANTIDADE Quantidade,
					    		pie.UNIDADE_MEDIDA UnidadeMedida,
					    		(fmi.QUANTIDADE - COALESCE(SUM(prgd.QUANTIDADE_RECIBO),0)) Saldo
					    	FROM PEC_MOV_GEST_DESCARTE pmgd
					    	INNER JOIN	FAT_MOVIMENTO_CAPA fmc ON
					    		fmc.EMPRESA = pmgd.EMPRESA
					    		AND fmc.REVENDA = pmgd.REVENDA
					    		AND fmc.NUMERO_NOTA_FISCAL = pmgd.NUMERO_NOTA_FISCAL
					    		AND fmc.SERIE_NOTA_FISCAL = pmgd.SERIE_NOTA_FISCAL
					    		AND fmc.CONTADOR = pmgd.CONTADOR
					    	INNER JOIN FAT_MOVIMENTO_ITEM fmi ON
					    		fmi.EMPRESA = fmc.EMPRESA
					    		AND fmi.REVENDA = fmc.REVENDA
					    		AND fmi.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
					    		AND fmi.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
					    		AND fmi.CONTADOR = fmc.CONTADOR
					    	INNER JOIN PEC_ITEM_ESTOQUE pie ON
					    		pie.EMPRESA = fmi.EMPRESA
					    		AND pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE
					    	INNER JOIN PEC_GRUPO pg on
					    		pg.EMPRESA = pie.EMPRESA
					    		AND pg.GRUPO = pie.GRUPO
					    		AND pg.MARCA = pie.MARCA
					    	INNER JOIN FAT_CLIENTE fc on
					    		fc.CLIENTE = fmc.CLIENTE
					    	INNER JOIN GER_REVENDA gr on
					    		gr.EMPRESA = fmc.EMPRESA
					    		AND gr.REVENDA = fmc.REVENDA		
					    	LEFT JOIN PEC_RECIBO_GEST_DESCARTE prgd ON prgd.EMPRESA = pmgd.EMPRESA  											
					    					AND prgd.REVENDA = pmgd.REVENDA
					    					AND prgd.NUMERO_NOTA_FISCAL = pmgd.NUMERO_NOTA_FISCAL
					    					AND prgd.SERIE_NOTA_FISCAL = pmgd.SERIE_NOTA_FISCAL
					    					AND prgd.CONTADOR = pmgd.CONTADOR
					    					AND prgd.ORDEM = fmi.ORDEM
                         WHERE pmgd.EMPRESA = :Empresa
						   AND pmgd.REVENDA = :Revenda ";

			// Each optional filter is added before GROUP BY, so it narrows rows before they are
			// totalled. The :name must match a filter property for binding.
			if (filtro.Cliente != null)
				sqlComando += " AND fmc.CLIENTE = :Cliente ";

			// The range applies only when both dates are set; a single date is ignored. Both
			// values bound the document date.
			if (filtro.DataEmissao != null && filtro.DataVencimento != null)
			{
				// The truncated dates are written back to the caller's filter, as in
				// ObtemQuantidadeDespachoCarcaceiro.
				filtro.DataEmissao = filtro.DataEmissao?.Date;
				filtro.DataVencimento = filtro.DataVencimento?.Date;
				string dataInicial = CNPUtils.PreparaSqlGravaData(filtro.DataEmissao),
					   dataVencimento = CNPUtils.PreparaSqlGravaData(filtro.DataVencimento);
				sqlComando += $" AND fmc.DTA_DOCUMENTO BETWEEN {dataInicial} AND {dataVencimento} ";
			}

			if (filtro.NumeroNF != null)
				sqlComando += " AND fmc.NUMERO_NOTA_FISCAL = :NumeroNF ";

			if (filtro.GrupoPecas != null)
				sqlComando += " AND pie.GRUPO = :GrupoPecas ";

			// IsNullOrEmpty also skips an empty brand string, whereas the other filters are
			// skipped only when null.
			if (!filtro.MarcaPecas.IsNullOrEmpty())
				sqlComando += " AND pie.MARCA = :MarcaPecas ";

			// Closes the derived table. Every non-aggregated column of the inner SELECT must
			// appear here.
			sqlComando += @" GROUP BY fmc.Empresa,
					    			fmc.Revenda,
					    			fmc.NUMERO_NOTA_FISCAL,
					    			fmc.SERIE_NOTA_FISCAL,
									fmc.TIPO_TRANSACAO,
					    			fmc.DTA_DOCUMENTO,
					    			fmc.CONTADOR,
					    			fmi.ORDEM,	
					    			fc.NOME,
									fmc.CLIENTE,
					    			gr.RAZAO_SOCIAL,
					    			pg.GRUPO,
					    			pg.DES_GRUPO,
					    			gr.marca,
					    			pie.ITEM_ESTOQUE,
					    			pie.DES_ITEM_ESTOQUE,
					    			fmi.QUANTIDADE,
					    			pie.UNIDADE_MEDIDA ) SELECT_MOV_GEST_DESCARTE WHERE Saldo > 0";

			return this.DbContext.ObterLista<PecGestDescarteDespachoModel>(sqlComando, filtro, transaction);
		}

		/// <summary>
		/// Only Id from the identifier is used by the query.
		/// </summary>
		public PecMovGestDescarteModel ObterRegistroPecMovGestDescarte(PecMovGestDescarteBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sqlComando = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						ITEM_ESTOQUE ItemEstoque
					FROM PEC_MOV_GEST_DESCARTE 
					WHERE 
						ID = :Id";

			return this.DbContext.Obter<PecMovGestDescarteModel>(sqlComando, identificadorRegistro, transaction);
		}
		public string CriaRegistroPecMovGestDescarte(PecMovGestDescarteModel registro, IDbTransaction transaction = null)
		{
			// The new ID is written onto the caller's model before the insert, so the caller can
			// read it afterwards.
			registro.Id = this.funcoesGerais.BuscaProximoNumero("PEC_MOV_GEST_DESCARTE", "ID", PIncremento: 1);
			string sqlComando = @"INSERT INTO PEC_MOV_GEST_DESCARTE (
					ID,
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					ITEM_ESTOQUE)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Ordem,
					:ItemEstoque)";
			// Reports the result as a message string. Database errors here are not caught and
			// reach the caller as thrown.
			if (this.DbContext.Execute(sqlComando, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}
		public string AlteraRegistroPecMovGestDescarte(PecMovGestDescarteModel registro, PecMovGestDescarteBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// ID itself may be changed; the row is found through :OriginalId, bound from the
			// update model built from registro and identificadorRegistro.
			string sqlComando = @"UPDATE PEC_MOV_GEST_DESCARTE SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						ORDEM = :Ordem,
						ITEM_ESTOQUE = :ItemEstoque
					WHERE
						ID = :OriginalId";

			try
			{
				if (this.DbContext.Execute(sqlComando, new PecMovGestDescarteUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
				// The message carries the full inner exception text and uses code 412.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_MOV_GEST_DESCARTE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "");
			}
		}
		public string ExcluiRegistroPecMovGestDescarte(long Id, IDbTransaction transaction = null)
		{
			string sqlComando = @"DELETE FROM PEC_MOV_GEST_DESCARTE WHERE ID = :Id";

			try
			{
				// A model with only Id set supplies the :Id parameter.
				int linhasAfetadas = this.DbContext.Execute(sqlComando, new PecMovGestDescarteModel { Id = Id}, transaction);
				if (linhasAfetadas > 0)
					return linhasAfetadas + " registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (Exception e)
			{
				// Wraps any delete error with the same 412 code and includes the inner exception
				// text in the message.
				throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_MOV_GEST_DESCARTE'." + e.ToString(), (StackTrace)null, 412, "");
			}
		}
	}
}
