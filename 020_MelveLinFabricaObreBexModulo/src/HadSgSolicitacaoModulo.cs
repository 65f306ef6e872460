/*
 * Reads and writes rows of HAD_SG_SOLICITACAO through the inherited DbContext. Rows are keyed by
 * EMPRESA, REVENDA, NRO_OS and LANCAMENTO, and SQL placeholders bind by name to properties of the
 * parameter object. The lookup methods join HAD_SG_CAPA to build a text key from
 * NUMERO_SOLICITACAO and LANCAMENTO, and they check their filters with ValidaParametros before
 * querying. The insert, update and delete methods return Portuguese status messages rather than
 * row counts, and every method except the static lookup passes its optional transaction straight
 * to DbContext.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Fabrica.ObreBex;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using static Dapper.SqlMapper;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Fabrica.ObreBex.Modulo
{
	public class HadSgSolicitacaoModulo : BaseModulo
	{
		#region Validações 
		/// <summary>
		/// These messages are thrown by ValidaParametros when a filter field is zero. Because a
		/// const is implicitly static, that static method can use them.
		/// </summary>
		private const string strEmpresa = "Nenhuma empresa informada!";
		private const string strRevenda = "Nenhuma revenda informada!";
		private const string strNroOs = "Nenhum número de ordem de serviço informado!";
		/// <summary>
		/// Unlike the constants above, this is an instance field, so only instance methods can
		/// reach it. Here that is ObterRegistroHdSgSolicitacao, which throws it when NroSolicitacao
		/// is blank.
		/// </summary>
		public readonly string strNroSolicitacao = "Nenhum número da solicitação Informado!";
		#endregion

		public HadSgSolicitacaoModulo()
		{
		}

		/// <summary>
		/// The context given here goes to BaseModulo, and every instance method in this class
		/// reaches the database through DbContext.
		/// </summary>
		public HadSgSolicitacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Returns all rows for one company and dealer pair, with no further filtering. The
		/// anonymous object's property names empresa and revenda bind to the :empresa and :revenda
		/// placeholders.
		/// </summary>
		public List<HadSgSolicitacaoModel> ObterListaHadSgSolicitacao(int empresa, int revenda, System.Data.IDbTransaction transaction = default(System.Data.IDbTransaction))
		{
			// Each column is aliased to a model property name so the mapper can fill
			// HadSgSolicitacaoModel by name.
			var strSQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LANCAMENTO Lancamento,
						CONTATO Contato,
						NRO_SOLICITACAO NroSolicitacao,
						TIPO_GARANTIA TipoGarantia,
						DTA_SOLICITACAO DtaSolicitacao,
						STATUS Status,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa,
						SERVICO Servico,
						RECLAMACAO_CLIENTE ReclamacaoCliente,
						DEFEITO Defeito,
						DTA_PROBLEMA DtaProblema,
						DES_PROBLEMA DesProblema,
						COD_AUTORIZACAO CodAutorizacao,
						ESTORNO_REJEICAO EstornoRejeicao,
						VAL_DEFEITUOSAS ValDefeituosas,
						TOTAL_HORAS TotalHoras,
						DES_ITEM_ESTOQUE DesItemEstoque,
						DES_RESUMIDA DesResumida,
						DTA_TRANSMISSAO DtaTransmissao,
						RECLAMACAO_DETALHADA ReclamacaoDetalhada,
						DTA_RETORNO DtaRetorno,
						MAIS_2_ANOS Mais2Anos,
						NOTAS Notas,
						CLAIM_ADJUSTER_ID ClaimAdjusterId,
						REASON_DESCRIPTION ReasonDescription,
						PROCESSADA Processada,
						INFORMACAO_DEALER_HD InformacaoDealerHd,
						RETORNO_VALIDACAO RetornoValidacao
					FROM HAD_SG_SOLICITACAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<HadSgSolicitacaoModel>(strSQL, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Fetches the single row identified by the four key columns. The Empresa, Revenda, NroOs
		/// and Lancamento properties of identificadorRegistro supply the placeholder values.
		/// </summary>
		public HadSgSolicitacaoModel ObterRegistroHadSgSolicitacao(HadSgSolicitacaoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = default(System.Data.IDbTransaction))
		{
			var strSQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LANCAMENTO Lancamento,
						CONTATO Contato,
						NRO_SOLICITACAO NroSolicitacao,
						TIPO_GARANTIA TipoGarantia,
						DTA_SOLICITACAO DtaSolicitacao,
						STATUS Status,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa,
						SERVICO Servico,
						RECLAMACAO_CLIENTE ReclamacaoCliente,
						DEFEITO Defeito,
						DTA_PROBLEMA DtaProblema,
						DES_PROBLEMA DesProblema,
						COD_AUTORIZACAO CodAutorizacao,
						ESTORNO_REJEICAO EstornoRejeicao,
						VAL_DEFEITUOSAS ValDefeituosas,
						TOTAL_HORAS TotalHoras,
						DES_ITEM_ESTOQUE DesItemEstoque,
						DES_RESUMIDA DesResumida,
						DTA_TRANSMISSAO DtaTransmissao,
						RECLAMACAO_DETALHADA ReclamacaoDetalhada,
						DTA_RETORNO DtaRetorno,
						MAIS_2_ANOS Mais2Anos,
						NOTAS Notas,
						CLAIM_ADJUSTER_ID ClaimAdjusterId,
						REASON_DESCRIPTION ReasonDescription,
						PROCESSADA Processada,
						INFORMACAO_DEALER_HD InformacaoDealerHd,
						RETORNO_VALIDACAO RetornoValidacao
					FROM HAD_SG_SOLICITACAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LANCAMENTO = :Lancamento";

			return DbContext.Obter<HadSgSolicitacaoModel>(strSQL, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Inserts one row, binding each column from the same-named property of registro. Unlike
		/// update and delete, this method does not catch database errors, so they reach the caller
		/// unwrapped.
		/// </summary>
		public string CriaRegistroHadSgSolicitacao(HadSgSolicitacaoModel registro, System.Data.IDbTransaction transaction = default(System.Data.IDbTransaction))
		{
			var strSQL = @"INSERT INTO HAD_SG_SOLICITACAO (
					EMPRESA,
					REVENDA,
					NRO_OS,
					LANCAMENTO,
					CONTATO,
					NRO_SOLICITACAO,
					TIPO_GARANTIA,
					DTA_SOLICITACAO,
					STATUS,
					ITEM_ESTOQUE,
					QUANTIDADE_DEFEITUOSA,
					SERVICO,
					RECLAMACAO_CLIENTE,
					DEFEITO,
					DTA_PROBLEMA,
					DES_PROBLEMA,
					COD_AUTORIZACAO,
					ESTORNO_REJEICAO,
					VAL_DEFEITUOSAS,
					TOTAL_HORAS,
					DES_ITEM_ESTOQUE,
					DES_RESUMIDA,
					DTA_TRANSMISSAO,
					RECLAMACAO_DETALHADA,
					DTA_RETORNO,
					MAIS_2_ANOS,
					NOTAS,
					CLAIM_ADJUSTER_ID,
					REASON_DESCRIPTION,
					PROCESSADA,
					INFORMACAO_DEALER_HD,
					RETORNO_VALIDACAO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Lancamento,
					:Contato,
					:NroSolicitacao,
					:TipoGarantia,
					:DtaSolicitacao,
					:Status,
					:ItemEstoque,
					:QuantidadeDefeituosa,
					:Servico,
					:ReclamacaoCliente,
					:Defeito,
					:DtaProblema,
					:DesProblema,
					:CodAutorizacao,
					:EstornoRejeicao,
					:ValDefeituosas,
					:TotalHoras,
					:DesItemEstoque,
					:DesResumida,
					:DtaTransmissao,
					:ReclamacaoDetalhada,
					:DtaRetorno,
					:Mais2Anos,
					:Notas,
					:ClaimAdjusterId,
					:ReasonDescription,
					:Processada,
					:InformacaoDealerHd,
					:RetornoValidacao)";
			// Execute reports the affected row count. A count of zero yields the "nothing
			// recorded" message rather than an exception.
			if (DbContext.Execute(strSQL, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The SET list also rewrites the key columns, so a row can be re-keyed. The WHERE clause
		/// finds it by the key held in identificadorRegistro.
		/// </summary>
		public string AlteraRegistroHadSgSolicitacao(HadSgSolicitacaoModel registro, HadSgSolicitacaoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = default(System.Data.IDbTransaction))
		{
			// The statement needs plain placeholders for the new values and Original-prefixed ones
			// for the old key, so the parameter object must expose both sets.
			var strSQL = @"UPDATE HAD_SG_SOLICITACAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						LANCAMENTO = :Lancamento,
						CONTATO = :Contato,
						NRO_SOLICITACAO = :NroSolicitacao,
						TIPO_GARANTIA = :TipoGarantia,
						DTA_SOLICITACAO = :DtaSolicitacao,
						STATUS = :Status,
						ITEM_ESTOQUE = :ItemEstoque,
						QUANTIDADE_DEFEITUOSA = :QuantidadeDefeituosa,
						SERVICO = :Servico,
						RECLAMACAO_CLIENTE = :ReclamacaoCliente,
						DEFEITO = :Defeito,
						DTA_PROBLEMA = :DtaProblema,
						DES_PROBLEMA = :DesProblema,
						COD_AUTORIZACAO = :CodAutorizacao,
						ESTORNO_REJEICAO = :EstornoRejeicao,
						VAL_DEFEITUOSAS = :ValDefeituosas,
						TOTAL_HORAS = :TotalHoras,
						DES_ITEM_ESTOQUE = :DesItemEstoque,
						DES_RESUMIDA = :DesResumida,
						DTA_TRANSMISSAO = :DtaTransmissao,
						RECLAMACAO_DETALHADA = :ReclamacaoDetalhada,
						DTA_RETORNO = :DtaRetorno,
						MAIS_2_ANOS = :Mais2Anos,
						NOTAS = :Notas,
						CLAIM_ADJUSTER_ID = :ClaimAdjusterId,
						REASON_DESCRIPTION = :ReasonDescription,
						PROCESSADA = :Processada,
						INFORMACAO_DEALER_HD = :InformacaoDealerHd,
						RETORNO_VALIDACAO = :RetornoValidacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND LANCAMENTO = :OriginalLancamento";

			try
			{
				// HadSgSolicitacaoUpdateModel combines the new values and the old key into the one
				// parameter object this statement needs.
				if (DbContext.Execute(strSQL, new HadSgSolicitacaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
				// The caught exception is concatenated into the message text, so its full string
				// form, including the stack trace, becomes part of the BeltaroException message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'HAD_SG_SOLICITACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, "");
			}
		}

		/// <summary>
		/// Deletes by the full four-column key. Several rows can only go at once if the table holds
		/// duplicates for that key.
		/// </summary>
		public string ExcluiRegistroHadSgSolicitacao(int empresa, int revenda, int nroOs, int lancamento, System.Data.IDbTransaction transaction = default(System.Data.IDbTransaction))
		{
			var strSQL = @"DELETE FROM HAD_SG_SOLICITACAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LANCAMENTO = :Lancamento";
			try
			{
				// The model here serves only to carry the four key values under the placeholder
				// names. Its other properties are not referenced by the statement.
				var rowsAffected = DbContext.Execute(strSQL, new HadSgSolicitacaoModel { Empresa = empresa, Revenda = revenda, NroOs = nroOs, Lancamento = lancamento }, transaction);
				if (rowsAffected > 0)
				{
					// The message reports the count, for example "1 registro(s) excluído(s) com
					// sucesso".
					return $"{rowsAffected} registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception e)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'HAD_SG_SOLICITACAO'." + e);
			}
		}

		/// <summary>
		/// Returns one joined record for a single solicitation key within an OS. The validation
		/// runs first, so a zero company, dealer or OS fails before any query.
		/// </summary>
		public ObterListaHdSgSolicitacaoResponseModel ObterRegistroHdSgSolicitacao(ObterRegistroHdSgSolicitacaoRequestModel pFiltro, System.Data.IDbTransaction transaction = default(System.Data.IDbTransaction))
		{
			ValidaParametros(new ValidaParametrosRequestModel
			{
				Empresa = pFiltro.Empresa,
				Revenda = pFiltro.Revenda,
				NroOs = pFiltro.NroOs
			});

			// A null, empty or whitespace-only NroSolicitacao is rejected here. Without this check
			// it would reach the SQL comparison.
			if (string.IsNullOrWhiteSpace(pFiltro.NroSolicitacao))
			{
				throw new BeltaroException(strNroSolicitacao);
			}

			// The comma joins mean a row is returned only if matching rows also exist in
			// HAD_SG_CAPA, PEC_ITEM_ESTOQUE, OFI_ORDEM_SERVICO and OFI_ATENDIMENTO. The key is
			// built by joining the two numbers with a hyphen, so NUMERO_SOLICITACAO 123 and
			// LANCAMENTO 2 give "123-2", which is compared with NroSolicitacao. The price and
			// CHASSI columns carry no alias, so they map under their raw column names.
			var strSQL = @"SELECT 
						HSS.EMPRESA Empresa
						,HSS.REVENDA Revenda
						,HSS.NRO_OS NroOs
						,HSS.LANCAMENTO Lancamento
						,HSS.CONTATO Contato
						,HSS.NRO_SOLICITACAO NroSolicitacao
						,HSS.TIPO_GARANTIA TipoGarantia
						,HSS.DTA_SOLICITACAO DtaSolicitacao
						,HSS.STATUS Status
						,HSS.ITEM_ESTOQUE ItemEstoque
						,HSS.QUANTIDADE_DEFEITUOSA QuantidadeDefeituosa
						,HSS.SERVICO Servico
						,HSS.RECLAMACAO_CLIENTE ReclamacaoCliente
						,HSS.DEFEITO Defeito
						,HSS.DTA_PROBLEMA DtaProblema
						,HSS.DES_PROBLEMA DesProblema
						,HSS.COD_AUTORIZACAO CodAutorizacao
						,HSS.ESTORNO_REJEICAO EstornoRejeicao
						,HSS.VAL_DEFEITUOSAS ValDefeituosas
						,HSS.TOTAL_HORAS TotalHoras
						,HSS.DES_ITEM_ESTOQUE DesItemEstoque
						,HSS.DES_RESUMIDA DesResumida
						,HSS.DTA_TRANSMISSAO DtaTransmissao
						,HSS.RECLAMACAO_DETALHADA ReclamacaoDetalhada
						,HSS.DTA_RETORNO DtaRetorno
						,HSS.MAIS_2_ANOS Mais2Anos
						,HSS.NOTAS Notas
						,HSS.CLAIM_ADJUSTER_ID ClaimAdjusterId
						,HSS.REASON_DESCRIPTION ReasonDescription
						,HSS.PROCESSADA Processada
						,HSS.INFORMACAO_DEALER_HD InformacaoDealerHd
						,HSS.RETORNO_VALIDACAO RetornoValidacao
						,CONVERT(VARCHAR(10), HSC.NUMERO_SOLICITACAO) + '-' + CONVERT(VARCHAR(10), HSS.LANCAMENTO) NroSgHd
						,IE.PRECO_PUBLICO_ATUAL
						,IE.PRECO_GARANTIA
						,IE.PRECO_A_VISTA
						,AA.CHASSI
					FROM HAD_SG_SOLICITACAO HSS
						,HAD_SG_CAPA HSC
						,PEC_ITEM_ESTOQUE IE
						,OFI_ORDEM_SERVICO OS
						,OFI_ATENDIMENTO AA
					WHERE HSS.EMPRESA = HSC.EMPRESA
						AND HSS.REVENDA = HSC.REVENDA
						AND HSS.NRO_OS = HSC.NRO_OS
						AND HSS.EMPRESA = :Empresa
						AND HSS.REVENDA = :Revenda
						AND HSS.NRO_OS = :NroOs
						AND CONVERT(VARCHAR(10),HSC.NUMERO_SOLICITACAO) + '-' + CONVERT(VARCHAR(10),HSS.LANCAMENTO) IN (:NroSolicitacao)
						AND IE.EMPRESA = HSS.EMPRESA
						AND IE.ITEM_ESTOQUE = HSS.ITEM_ESTOQUE
						AND OS.EMPRESA = HSS.EMPRESA
						AND OS.REVENDA = HSS.REVENDA
						AND OS.NRO_OS = HSS.NRO_OS
						AND AA.EMPRESA = OS.EMPRESA
						AND AA.REVENDA = OS.REVENDA
						AND AA.CONTATO = OS.CONTATO";


			return DbContext.Obter<ObterListaHdSgSolicitacaoResponseModel>(strSQL, pFiltro, transaction);
		}

		/// <summary>
		/// A null field is skipped, and only an explicit zero is rejected. The checks run in the
		/// order company, dealer, OS, and the first failure is the one thrown. For example, Empresa
		/// null with Revenda 0 throws strRevenda.
		/// </summary>
		public static void ValidaParametros(ValidaParametrosRequestModel pFiltro)
		{
			if (pFiltro.Empresa is not null && pFiltro.Empresa == 0)
			{
				throw new BeltaroException(strEmpresa);
			};

			if (pFiltro.Revenda is not null && pFiltro.Revenda == 0)
			{
				throw new BeltaroException(strRevenda);
			}

			if (pFiltro.NroOs is not null && pFiltro.NroOs == 0)
			{
				throw new BeltaroException(strNroOs);
			}
		}

		/// <summary>
		/// Lists the solicitation keys of an OS whose STATUS is above 1 and that do not yet appear
		/// as NRO_SG in OFI_PECA_DEFEITUOSA. In other words, it returns the solicitations still
		/// awaiting receipt of parts.
		/// </summary>
		public List<string> ObterSolicitacaoHD(ObterSolicitacaoHDRequest pFiltro, IDbTransaction transaction = null)
		{
			ValidaParametros(new ValidaParametrosRequestModel
			{
				Empresa = pFiltro.Empresa,
				Revenda = pFiltro.Revenda,
				NroOs = pFiltro.NroOs
			});

			string strSQL = @"SELECT CONVERT(VARCHAR(10), HSC.NUMERO_SOLICITACAO) + '-' + CONVERT(VARCHAR(10), HSS.LANCAMENTO)
							FROM HAD_SG_SOLICITACAO HSS
								,HAD_SG_CAPA HSC
							WHERE HSS.EMPRESA = HSC.EMPRESA
								AND HSS.REVENDA = HSC.REVENDA
								AND HSS.NRO_OS = HSC.NRO_OS
								AND HSS.EMPRESA = :Empresa
								AND HSS.REVENDA = :Revenda
								AND HSS.NRO_OS = :NroOs
								AND HSS.STATUS > 1
								AND CONVERT(VARCHAR(10), HSC.NUMERO_SOLICITACAO) + '-' + CONVERT(VARCHAR(10), HSS.LANCAMENTO) NOT IN (
									SELECT NRO_SG
									FROM OFI_PECA_DEFEITUOSA
									WHERE EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND NRO_OS = :NroOs
									)";

			// The scalar read takes the first column of each row as a string, giving keys such as
			// "123-2".
			var lista = DbContext.ObterListaScalar<string>(strSQL, pFiltro, transaction);

			// A null or empty result becomes an exception, so callers receive either at least one
			// key or a BeltaroException.
			if (lista is null || lista.Count == 0)
			{
				throw new BeltaroException("O.S. não possui Solicitações para realizar o recebimento de peças.");
			}

			return lista;
		}

		/// <summary>
		/// Runs the same query as ObterSolicitacaoHD through a SelRegistro lookup. This method is
		/// static and calls no ValidaParametros, and the filter values are interpolated directly
		/// into the SQL text instead of being bound as parameters.
		/// </summary>
		public static SelRegistro SelRegistroRetornaSolicitacaoHd(SelRegistroRetornaSolicitacaoHdRequestModel pFiltro, bool fMultiplaEscolha)
		{
			// The key expression is aliased Solicitacao to match fCampoChave below, so the lookup
			// can read its key column by that name.
			string comText = $@"SELECT CONVERT(VARCHAR(10), HSC.NUMERO_SOLICITACAO) + '-' + CONVERT(VARCHAR(10), HSS.LANCAMENTO) Solicitacao
							FROM HAD_SG_SOLICITACAO HSS
								,HAD_SG_CAPA HSC
							WHERE HSS.EMPRESA = HSC.EMPRESA
								AND HSS.REVENDA = HSC.REVENDA
								AND HSS.NRO_OS = HSC.NRO_OS
								AND HSS.EMPRESA = {pFiltro.Empresa}
								AND HSS.REVENDA = {pFiltro.Revenda}
								AND HSS.NRO_OS = {pFiltro.NroOs}
								AND HSS.STATUS > 1
								AND CONVERT(VARCHAR(10), HSC.NUMERO_SOLICITACAO) + '-' + CONVERT(VARCHAR(10), HSS.LANCAMENTO) NOT IN (
									SELECT NRO_SG
									FROM OFI_PECA_DEFEITUOSA
									WHERE EMPRESA = {pFiltro.Empresa}
										AND REVENDA = {pFiltro.Revenda}
										AND NRO_OS = {pFiltro.NroOs}
									)";

			// The key column is the text key "NNNN-L", so fChaveTipoString is true.
			// fSelecionados passes the caller's earlier choices through to the lookup.
			SelRegistro r = new SelRegistro()
			{
				fChaveTipoString = true,
				fCampoChave = "Solicitacao",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCommandText = comText,
				Colunas = new string[] { "Solicitação" },
				fIndice = 0,
				fMultiplaEscolha = fMultiplaEscolha,
				fSelecionados =  pFiltro.Selecionados
			};
			// The lookup runs before the object is returned, so the caller gets the SelRegistro
			// after execute has run.
			r.execute();
			return r;
		}
    }
}
