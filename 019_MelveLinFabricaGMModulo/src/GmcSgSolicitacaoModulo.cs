/*
 * Reads, inserts, updates and deletes rows of GMC_SG_SOLICITACAO, and finds which SC lines of a
 * service order are still eligible for parts receipt. Every statement runs through the inherited
 * DbContext, with an optional transaction passed along. Columns are aliased to model property
 * names, and parameters bind by the property names of the object passed in. The two request-model
 * lookups first go through the static ValidaParametros, and every exception this class's own code
 * raises is a BeltaroException with status 412. SelRegistroRetornaSCLinha uses ObterScLinha as a
 * precheck before it hands an equivalent query to SelRegistro.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
	public class GmcSgSolicitacaoModulo : BaseModulo
	{
		/// <summary>
		/// Validation messages, each thrown with status 412: the first three by ValidaParametros,
		/// the last by the SC line checks.
		/// </summary>
		private const string strEmpresa = "Nenhuma empresa informada!";
		private const string strRevenda = "Nenhuma revenda informada!";
		private const string strNroOs = "Nenhum número de ordem de serviço informado!";
		private const string strScLinha = "Nenhum número da solicitação de crédito informado!";

		#region Construtores

		public GmcSgSolicitacaoModulo()
			: this(null)
		{
		}

		public GmcSgSolicitacaoModulo(IMelveLinDbContext dbContext)
			: base(dbContext)
		{
		}
		#endregion

		#region Métodos públicos

        #region Métodos DML

        /// <summary>
        /// Returns the requests of one company and dealership with all columns and no joins. Each
        /// alias matches a GmcSgSolicitacaoModel property so the mapper can fill it.
        /// </summary>
        public List<GmcSgSolicitacaoModel> ObterListaGmcSgSolicitacao(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						NUMERO_DN NumeroDn,
						LANCAMENTO Lancamento,
						SC_LINHA ScLinha,
						STATUS Status,
						DTA_SOLICITACAO DtaSolicitacao,
						ENVIAR Enviar,
						CONJUNTO Conjunto,
						COM_ENGENHARIA ComEngenharia,
						INDICADOR Indicador,
						CODIGO_AUTORIZACAO CodigoAutorizacao,
						ITEM_ESTOQUE ItemEstoque,
						DEFEITO Defeito,
						ESTORNO Estorno,
						SERVICO Servico,
						DTA_TRANSMISSAO DtaTransmissao,
						VAL_CONJUNTO ValConjunto,
						QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa,
						VAL_DEFEITUOSAS ValDefeituosas,
						TOTAL_HORAS TotalHoras,
						VAL_OUTROS ValOutros,
						CASO_INDICADOR CasoIndicador,
						NOTA_CREDITO NotaCredito,
						NOTA_DEBITO NotaDebito,
						DTA_CREDITO DtaCredito,
						TOTAL_CREDITO TotalCredito,
						DTA_DEBITO DtaDebito,
						TOTAL_DEBITO TotalDebito,
						DEVOLVER Devolver,
						LIVRE_DEBITO LivreDebito,
						SERIE_CONJUNTO SerieConjunto,
						CONJUNTO_SUBST ConjuntoSubst,
						NUMERO_NF NumeroNf,
						DTA_EMISSAO DtaEmissao,
						CONJUNTO_SD ConjuntoSd,
						ULTIMO_ITEM UltimoItem,
						DES_DEFEITO DesDefeito,
						DES_RECLAMACAO DesReclamacao,
						ZERAR_TMO_PRINCIPAL ZerarTmoPrincipal
					FROM GMC_SG_SOLICITACAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<GmcSgSolicitacaoModel>(sql, new
			{
				empresa,
				revenda
			},transaction);
		}

        #endregion

        #region Public Methods
        /// <summary>
        /// Lists the chosen SC lines of one service order together with stock item prices and the
        /// chassis. The filter object itself is the parameter source, so its Empresa, Revenda and
        /// NroOs properties bind :Empresa, :Revenda and :NroOs. The joins are inner joins written
        /// in the WHERE clause, so a request without a matching stock item, service order or
        /// attendance row is left out.
        /// </summary>
        public List<ObterListaGmcSgSolicitacaoResponseModel> ObterListaGmcSgSolicitacao(ObterListaGmcSgSolicitacaoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            ValidaParametros(new ValidaParametrosRequestModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroOs = pFiltro.NroOs
            });

			// A comma list cannot be bound as a single parameter inside IN, so the SC lines are
			// spliced into the text, but only after FiltroScLinhaParaIn has checked them.
			var sql = @"SELECT
								SG.SC_LINHA ScLinha
								,SG.CONJUNTO Conjunto
								,SG.NRO_OS NroOs
								,SG.NUMERO_DN NumeroDn
								,SG.QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa
								,SG.LANCAMENTO Lancamento
								,SG.ITEM_ESTOQUE ItemEstoque
								,IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual
								,IE.PRECO_GARANTIA PrecoGarantia
								,IE.PRECO_A_VISTA PrecoAVista
								,AA.CHASSI Chassi
							FROM GMC_SG_SOLICITACAO SG
								,PEC_ITEM_ESTOQUE IE
								,OFI_ORDEM_SERVICO OS
								,OFI_ATENDIMENTO AA
							WHERE SG.EMPRESA = :Empresa
								AND SG.REVENDA = :Revenda
								AND SG.NRO_OS = :NroOs
								AND SG.SC_LINHA IN (" + FiltroScLinhaParaIn(pFiltro.ScLinha) +@")
								AND IE.EMPRESA = SG.EMPRESA
								AND IE.ITEM_ESTOQUE = SG.ITEM_ESTOQUE
								AND OS.EMPRESA = SG.EMPRESA
								AND OS.REVENDA = SG.REVENDA
								AND OS.NRO_OS = SG.NRO_OS
								AND AA.EMPRESA = OS.EMPRESA
								AND AA.REVENDA = OS.REVENDA
								AND AA.CONTATO = OS.CONTATO";

			return DbContext.ObterLista<ObterListaGmcSgSolicitacaoResponseModel>(sql, pFiltro, transaction);
		}

		/// <summary>
		/// Guards the text spliced into the IN clause. The value is split on commas, each piece is
		/// trimmed, empty pieces are dropped, and every remaining piece must parse as int. For "12,
		/// 15" the pieces are 12 and 15, so the check passes. For "12,abc" the method throws
		/// strScLinha with 412. A null or empty value yields no pieces, so it passes the check.
		/// </summary>
		private static string FiltroScLinhaParaIn(string scLinha)
		{
			var itens = (scLinha ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			if (itens.Any(item => !int.TryParse(item, out _)))
				throw new BeltaroException(strScLinha, null, 412);

			// The untouched input goes on to the helper, not the trimmed pieces, so "12, 15"
			// reaches it exactly as written.
			return CNPUtils.RetornaFiltroStringParaIn(scLinha);
		}
        #endregion
        #region Métodos para controle dos dados em CRUD
        /// <summary>
        /// Obtém uma instância do registro com chave primária da tabela GMC_SG_SOLICITACAO
        /// </summary> 
        public ObterRegistroSgGmcResponseModel ObterRegistroSgGmc(ObterRegistroSgGmcRequestModel pFiltro, IDbTransaction transaction = null)
		{
			// Only explicit zeros are rejected here. A null Empresa, Revenda or NroOs passes, and
			// the query then binds it as given.
			ValidaParametros(new ValidaParametrosRequestModel()
			{
				Empresa = pFiltro.Empresa,
				Revenda = pFiltro.Revenda,
				NroOs = pFiltro.NroOs
			});

			// Unlike the list lookup, a single record requires an SC line, so a blank or
			// whitespace-only value stops here with 412.
			if (string.IsNullOrWhiteSpace(pFiltro.ScLinha))
				throw new BeltaroException(strScLinha, 412) { HelpLink = "" };

			// Matches one request by company, dealership, order, DN number, lancamento and SC
			// line, all bound from pFiltro. It is joined to the stock item, service order and
			// attendance tables in the same way as the list query.
			var sql = @"SELECT
								SG.SC_LINHA ScLinha
								,SG.CONJUNTO Conjunto
								,SG.NRO_OS NroOs
								,SG.NUMERO_DN NumeroDn
								,SG.QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa
								,SG.LANCAMENTO Lancamento
								,SG.ITEM_ESTOQUE ItemEstoque
								,IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual
								,IE.PRECO_GARANTIA PrecoGarantia
								,IE.PRECO_A_VISTA PrecoAVista
								,AA.CHASSI Chassi
								,SG.NUMERO_DN NumeroDn
							FROM GMC_SG_SOLICITACAO SG
								,PEC_ITEM_ESTOQUE IE
								,OFI_ORDEM_SERVICO OS
								,OFI_ATENDIMENTO AA
							WHERE SG.EMPRESA = :Empresa
								AND SG.REVENDA = :Revenda
								AND SG.NRO_OS = :NroOs
								AND SG.NUMERO_DN = :NumeroDn 
								AND SG.LANCAMENTO = :Lancamento 
								AND SG.SC_LINHA = :ScLinha
								AND IE.EMPRESA = SG.EMPRESA
								AND IE.ITEM_ESTOQUE = SG.ITEM_ESTOQUE
								AND OS.EMPRESA = SG.EMPRESA
								AND OS.REVENDA = SG.REVENDA
								AND OS.NRO_OS = SG.NRO_OS
								AND AA.EMPRESA = OS.EMPRESA
								AND AA.REVENDA = OS.REVENDA
								AND AA.CONTATO = OS.CONTATO";

			return DbContext.Obter<ObterRegistroSgGmcResponseModel>(sql, pFiltro, transaction);
		}

		/// <summary>
		/// Insere um registro na tabela GMC_SG_SOLICITACAO
		/// </summary>
		public string CriaRegistroGmcSgSolicitacao(GmcSgSolicitacaoModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO GMC_SG_SOLICITACAO (
					EMPRESA,
					REVENDA,
					NRO_OS,
					NUMERO_DN,
					LANCAMENTO,
					SC_LINHA,
					STATUS,
					DTA_SOLICITACAO,
					ENVIAR,
					CONJUNTO,
					COM_ENGENHARIA,
					INDICADOR,
					CODIGO_AUTORIZACAO,
					ITEM_ESTOQUE,
					DEFEITO,
					ESTORNO,
					SERVICO,
					DTA_TRANSMISSAO,
					VAL_CONJUNTO,
					QUANTIDADE_DEFEITUOSA,
					VAL_DEFEITUOSAS,
					TOTAL_HORAS,
					VAL_OUTROS,
					CASO_INDICADOR,
					NOTA_CREDITO,
					NOTA_DEBITO,
					DTA_CREDITO,
					TOTAL_CREDITO,
					DTA_DEBITO,
					TOTAL_DEBITO,
					DEVOLVER,
					LIVRE_DEBITO,
					SERIE_CONJUNTO,
					CONJUNTO_SUBST,
					NUMERO_NF,
					DTA_EMISSAO,
					CONJUNTO_SD,
					ULTIMO_ITEM,
					DES_DEFEITO,
					DES_RECLAMACAO,
					ZERAR_TMO_PRINCIPAL)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:NumeroDn,
					:Lancamento,
					:ScLinha,
					:Status,
					:DtaSolicitacao,
					:Enviar,
					:Conjunto,
					:ComEngenharia,
					:Indicador,
					:CodigoAutorizacao,
					:ItemEstoque,
					:Defeito,
					:Estorno,
					:Servico,
					:DtaTransmissao,
					:ValConjunto,
					:QuantidadeDefeituosa,
					:ValDefeituosas,
					:TotalHoras,
					:ValOutros,
					:CasoIndicador,
					:NotaCredito,
					:NotaDebito,
					:DtaCredito,
					:TotalCredito,
					:DtaDebito,
					:TotalDebito,
					:Devolver,
					:LivreDebito,
					:SerieConjunto,
					:ConjuntoSubst,
					:NumeroNf,
					:DtaEmissao,
					:ConjuntoSd,
					:UltimoItem,
					:DesDefeito,
					:DesReclamacao,
					:ZerarTmoPrincipal)";

			// No try/catch wraps the insert, so database errors reach the caller unwrapped. The
			// return value is a status message chosen by the affected row count.
			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Atualiza um registro na tabela GMC_SG_SOLICITACAO
		/// </summary>
		public string AlteraRegistroGmcSgSolicitacao(GmcSgSolicitacaoModel registro,
				GmcSgSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// All columns, key columns included, are overwritten from registro. The row is found
			// by the Original* values taken from identificadorRegistro, so the key can be changed,
			// and by registro's SC line, which the identifier does not carry.
			var sql = @"UPDATE GMC_SG_SOLICITACAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						NUMERO_DN = :NumeroDn,
						LANCAMENTO = :Lancamento,
						SC_LINHA = :ScLinha,
						STATUS = :Status,
						DTA_SOLICITACAO = :DtaSolicitacao,
						ENVIAR = :Enviar,
						CONJUNTO = :Conjunto,
						COM_ENGENHARIA = :ComEngenharia,
						INDICADOR = :Indicador,
						CODIGO_AUTORIZACAO = :CodigoAutorizacao,
						ITEM_ESTOQUE = :ItemEstoque,
						DEFEITO = :Defeito,
						ESTORNO = :Estorno,
						SERVICO = :Servico,
						DTA_TRANSMISSAO = :DtaTransmissao,
						VAL_CONJUNTO = :ValConjunto,
						QUANTIDADE_DEFEITUOSA = :QuantidadeDefeituosa,
						VAL_DEFEITUOSAS = :ValDefeituosas,
						TOTAL_HORAS = :TotalHoras,
						VAL_OUTROS = :ValOutros,
						CASO_INDICADOR = :CasoIndicador,
						NOTA_CREDITO = :NotaCredito,
						NOTA_DEBITO = :NotaDebito,
						DTA_CREDITO = :DtaCredito,
						TOTAL_CREDITO = :TotalCredito,
						DTA_DEBITO = :DtaDebito,
						TOTAL_DEBITO = :TotalDebito,
						DEVOLVER = :Devolver,
						LIVRE_DEBITO = :LivreDebito,
						SERIE_CONJUNTO = :SerieConjunto,
						CONJUNTO_SUBST = :ConjuntoSubst,
						NUMERO_NF = :NumeroNf,
						DTA_EMISSAO = :DtaEmissao,
						CONJUNTO_SD = :ConjuntoSd,
						ULTIMO_ITEM = :UltimoItem,
						DES_DEFEITO = :DesDefeito,
						DES_RECLAMACAO = :DesReclamacao,
						ZERAR_TMO_PRINCIPAL = :ZerarTmoPrincipal
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND NUMERO_DN = :OriginalNumeroDn
					AND LANCAMENTO = :OriginalLancamento
					AND SC_LINHA = :ScLinha";

			// Any failure, key or foreign key errors included, is rewrapped as a 412
			// BeltaroException. Its message carries the whole inner exception text, stack trace
			// and all.
			try
			{
				// This single object must expose both registro's property names and the Original*
				// names used in the WHERE clause.
				if (DbContext.Execute(sql, new GmcSgSolicitacaoUpdateModel(registro,
					identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				return "Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GMC_SG_SOLICITACAO'. " +
										"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
			}
		}

		/// <summary>
		/// Exclui um registro que tem os identificadores informados da tabela GMC_SG_SOLICITACAO
		/// </summary>
		public string ExcluiRegistroGmcSgSolicitacao(int empresa, int revenda, int nroOs, string numeroDn, int lancamento, IDbTransaction transaction = null)
		{
			// Deletes by five key columns but not SC_LINHA, so every SC line with that DN number
			// and lancamento in the order goes at once. With three such lines the result is "3
			// registro(s) excluído(s) com sucesso".
			var sql = @"DELETE FROM GMC_SG_SOLICITACAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND NUMERO_DN = :NumeroDn
					AND LANCAMENTO = :Lancamento";
			try
			{
				// A GmcSgSolicitacaoModel carries the parameters. Only its five key properties are
				// set, and the SQL names only those.
				var linhasAfetadas = DbContext.Execute(sql, new GmcSgSolicitacaoModel
				{
					Empresa = empresa,
					Revenda = revenda,
					NroOs = nroOs,
					NumeroDn = numeroDn,
					Lancamento = lancamento
				}, transaction);

				if (linhasAfetadas > 0)
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				return "Nenhum registro foi excluído.";
			}
			catch (Exception e)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'GMC_SG_SOLICITACAO'." + e.ToString(), null, 412);
			}
		}
		#endregion

		/// <summary>
		/// Finds the SC lines of a service order that still qualify. A line qualifies when its
		/// status is 04 or 08, DEVOLVER is 'S' or CONJUNTO is 'D', and it is not already listed as
		/// NRO_SG in OFI_PECA_DEFEITUOSA for the same order.
		/// </summary>
		public string ObterScLinha(ObterScLinhaRequestModel pFiltro, IDbTransaction transaction = null)
		{
			// SC_LINHA is converted to VARCHAR before the NOT IN test so it can be compared with
			// the NRO_SG values. The same three parameters are reused inside the subquery.
			var sql = @"SELECT SC_LINHA
							FROM GMC_SG_SOLICITACAO
							WHERE EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND NRO_OS = :NroOs
								AND STATUS IN (04,08)
								AND (DEVOLVER = 'S'
									OR CONJUNTO = 'D')
								AND CONVERT(VARCHAR(10), SC_LINHA) NOT IN (
									SELECT NRO_SG
									FROM OFI_PECA_DEFEITUOSA
									WHERE EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND NRO_OS = :NroOs)";

			var linhas = DbContext.ObterListaScalar<int>(sql, pFiltro, transaction);
			if (!linhas.Any())
				throw new BeltaroException("O.S. não possui Transações para realizar o recebimento de peças", null, 412);

			return string.Join(",", linhas);
		}

		/// <summary>
		/// A null field is skipped and negative values pass; only an explicit zero is rejected.
		/// Checks run in the order shown, so with Empresa and Revenda both 0 the company message is
		/// the one thrown.
		/// </summary>
		public static void ValidaParametros(ValidaParametrosRequestModel pFiltro)
		{
			if (pFiltro.Empresa.HasValue && pFiltro.Empresa == 0)
				throw new BeltaroException(strEmpresa, null, 412);

			if (pFiltro.Revenda.HasValue && pFiltro.Revenda == 0)
				throw new BeltaroException(strRevenda, null, 412);

			if(pFiltro.NroOs.HasValue && pFiltro.NroOs == 0)
				throw new BeltaroException(strNroOs, null, 412);
		}
		/// <summary>
		/// Builds a selection of the qualifying SC lines for one order, runs it and returns the
		/// same object. The choice is single or multiple depending on fMultiplaEscolha, and earlier
		/// choices come from pFiltro.Selecionados.
		/// </summary>
		public SelRegistro SelRegistroRetornaSCLinha(SelRegistroRetornaSCLinhaRequestModel pFiltro, bool fMultiplaEscolha)
		{
			// Uses the same filter as ObterScLinha, but the values are written into the text
			// because SelRegistro receives only a command string and no parameter object. Keep
			// both queries in step so the precheck and the offered list agree.
			var sql = $@"SELECT SC_LINHA
							FROM GMC_SG_SOLICITACAO
							WHERE EMPRESA = {pFiltro.Empresa}
								AND REVENDA = {pFiltro.Revenda}
								AND NRO_OS = {pFiltro.NroOs}
								AND STATUS IN (04,08)
								AND (DEVOLVER = 'S'
									OR CONJUNTO = 'D')
								AND CONVERT(VARCHAR(10), SC_LINHA) NOT IN (
									SELECT NRO_SG
									FROM OFI_PECA_DEFEITUOSA
									WHERE EMPRESA = {pFiltro.Empresa}
										AND REVENDA = {pFiltro.Revenda}
										AND NRO_OS = {pFiltro.NroOs})";

			// ObterScLinha throws the 412 "no transactions" error when the order has no qualifying
			// line, which stops this method before SelRegistro is built. It runs without a
			// transaction.
			var registros = ObterScLinha(new ObterScLinhaRequestModel()
			{
				Empresa = pFiltro.Empresa,
				Revenda = pFiltro.Revenda,
				NroOs = pFiltro.NroOs
			});
			if (!registros.Any())
				throw new BeltaroException("O.S. não possui Transações para realizar o recebimento de peças", null, 412);

			// A single non-string key column, "Código", with records separated by "," as in
			// ObterScLinha's output and fields by ".". Index 0 is the key column.
			SelRegistro arg = new SelRegistro()
			{
				fChaveTipoString = false,
				fCampoChave = "Código",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCommandText = sql,
				Colunas = new string[] { "Código" },
				fIndice = 0,
				fMultiplaEscolha = fMultiplaEscolha,
				fSelecionados = pFiltro.Selecionados
			};

			arg.execute();
			return arg;
		}

        /// <summary>
        /// Altera o serviço e total de horas
        /// parâmetros passado em cascata da Ordem Serviço 
        /// </summary>
        public void AlteraServicoTotalHoras(int empresa, int revenda, int nroOs, int? servico, int? novoServico, double quantidade, double tempo)
        {
            // Changes every request of the order whose SERVICO equals servico. The service becomes
            // novoServico, and TOTAL_HORAS loses quantidade and gains tempo, so 5.0 hours with
            // quantidade 2.0 and tempo 3.5 become 6.5. Under SQL comparison rules, a null servico
            // matches no row.
            var sql = @"Update GMC_SG_SOLICITACAO set SERVICO = :novoServico,
                                         TOTAL_HORAS = (TOTAL_HORAS - :quantidade) + :tempo
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and NRO_OS  = :nroOs
                                           and SERVICO = :servico ";

            // No transaction is accepted or passed, and the affected row count is discarded, so
            // callers cannot tell whether any row changed.
            DbContext.Execute(sql, new { empresa, revenda, nroOs, servico, novoServico, quantidade, tempo });
        }

        #endregion
    }
}
