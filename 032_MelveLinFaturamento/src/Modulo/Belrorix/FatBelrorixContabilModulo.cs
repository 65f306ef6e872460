/*
 * Decides whether a fiscal note (NF) tied to an empresa, revenda and operacao can be cancelled,
 * based on its FIN_TITULO titles, the accounting diary dates, payments and later return notes. The
 * public VerificarContabilidadeSePodeCancelarNf returns true at once when the operation has no
 * titles. Otherwise it runs four checks in a fixed order: diary dates, fully paid receivable
 * titles, any recorded payment, and finished return notes. The first check that fails throws a
 * BeltaroException with a coded message. Diary dates come from a FatNumeracaoLivrosModulo created
 * anew for each lookup. Most database failures are rewrapped into BeltaroException, keeping only
 * their message.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Globalization;

#nullable enable
namespace MelveLin.Faturamento.Modulo.Belrorix
{
	public class FatBelrorixContabilModulo : BaseModulo
	{
		/// <summary>
		/// Bound by the names empresa, revenda and operacao. The aliases Tipo and Status must match
		/// the Titulo properties that each row is read into.
		/// </summary>
		private static string RetornarSqlBuscarTipoDoTitulo => @"select
	              ft.TIPO as Tipo,
                  ft.STATUS as Status
              from
	              FIN_TITULO ft
              where
	              ft.EMPRESA = :empresa
	              and ft.REVENDA = :revenda
	              and ft.OPERACAO = :operacao";

		/// <summary>
		/// Returns every title of the operation with only its type and status. It is called by the
		/// public method and again by ValidarDataContabil, so the query runs twice per cancellation
		/// check.
		/// </summary>
		private List<Titulo>? BuscarTipoDoTitulo(int empresa, int revenda, int operacao)
		{
			var query = RetornarSqlBuscarTipoDoTitulo;
			var parameter = new
			{
				empresa,
				revenda,
				operacao
			};

			var result = DbContext.ObterLista<Titulo>(query, parameter, null, true);
			return result;
		}

		/// <summary>
		/// Maps a one-letter code to a date in the fiscal book numbering setup: R reads
		/// DtaDiarioContasReceber, P DtaDiarioContasPagar, C DtaDiarioChequePre, D DtaLivroDiario,
		/// T DtaDiarioCartao, A DtaDiarioAdiantamento and N DtaNotaDespesa. Any other letter, or a
		/// missing date, yields the fixed fallback date parsed below. That date lies before any
		/// normal emission date, so the caller's "emission &lt;= diary date" tests do not block.
		/// </summary>
		private static DateTime ObterDataContabil(int empresa, int revenda, char tipo, string arquivo)
		{
			try
			{
				var numeracaoLivrosFiscaisModel = new FatNumeracaoLivrosModulo();
				// The setup is read for empresa and revenda on every call, so ProcessarTitulos
				// triggers five reads per title.
				var parametros = numeracaoLivrosFiscaisModel.GetFatNumeracaoLivros(empresa, revenda);

				// The pt-BR culture and the dd/MM/yyyy pattern are used only to parse the fallback
				// date literal.
				var cultureInfo = new CultureInfo("pt-BR");

				var formato = "dd/MM/yyyy";
				
				// With no setup row, the message names the arquivo so the user can register the
				// numbering and reprocess the NF.
				if (parametros == null)
				{
					throw new BeltaroException($"[Erro belrorix0006] Não existe cadastro em [MelveLin Web -> Faturamento -> Cadastros -> Numeração Livros Fiscais] para [EMPRESA.REVENDA: {empresa}.{revenda} da NF: {arquivo}]. Sendo assim, não será possível cancelar a NF. Favor, cadastre o mesmo e reprocesse a NF.");
				}

				return tipo switch
				{
					'R' => ValidarData(parametros.DtaDiarioContasReceber, formato, cultureInfo),
					'P' => ValidarData(parametros.DtaDiarioContasPagar, formato, cultureInfo),
					'C' => ValidarData(parametros.DtaDiarioChequePre, formato, cultureInfo),
					'D' => ValidarData(parametros.DtaLivroDiario, formato, cultureInfo),
					'T' => ValidarData(parametros.DtaDiarioCartao, formato, cultureInfo),
					'A' => ValidarData(parametros.DtaDiarioAdiantamento, formato, cultureInfo),
					'N' => ValidarData(parametros.DtaNotaDespesa, formato, cultureInfo),
					_ => DateTime.ParseExact("30/12/1899", formato, cultureInfo)
				};
			}
			catch (Exception e)
			{
				// Also catches the BeltaroException thrown above and replaces it with a new one.
				// Only the message is carried over.
				throw new BeltaroException(e.Message);
			}
		}

		/// <summary>
		/// Returns the stored date when present, otherwise the same fallback date as
		/// ObterDataContabil.
		/// </summary>
		private static DateTime ValidarData(DateTime? param, string formato, CultureInfo cultureInfo)
		{
			if (param == null)
				return DateTime.ParseExact("30/12/1899", formato, cultureInfo);

			return param ?? DateTime.ParseExact("30/12/1899", formato, cultureInfo); ;
		}


		/// <summary>
		/// Loads the titles again and throws Erro 2917 when none exist. Otherwise it defers to
		/// ProcessarTitulos, which either returns true or throws.
		/// </summary>
		private bool ValidarDataContabil(int empresa, int revenda, int operacao, DateTime dataEmissao, string arquivo)
		{
			var listaDeTitulos = BuscarTipoDoTitulo(empresa, revenda, operacao);

			if (listaDeTitulos == null || listaDeTitulos.Count == 0)
			{
				throw new BeltaroException($"[Erro 2917] Não foi encontrado títulos para a [EMPRESA:{empresa}, REVENDA:{revenda} e OPERACAO:{operacao}] na tabela FIN_TITULO. Por isso a nota de origem não poderá ser cancelada.");
			}

			return ProcessarTitulos(
				empresa,
				revenda,
				arquivo,
				dataEmissao,
				listaDeTitulos);
		}

		/// <summary>
		/// For each title, the general diary date is always checked. Each specialised diary is
		/// checked only when the title's Tipo contains that diary's code and its Status is not
		/// "EM". Example: a title with Tipo "CR" and a Status other than "EM", emitted no later
		/// than DtaDiarioContasReceber, fails with 2205. With Status "EM", only the general diary
		/// check applies to it.
		/// </summary>
		private static bool ProcessarTitulos(int empresa,
			int revenda,
			string arquivo,
			DateTime dataEmissao,
			List<Titulo> listaDeTitulos)
		{
			foreach (var item in listaDeTitulos)
			{
				// The 'D' check has no Tipo or Status condition, so a closed general diary blocks
				// cancellation for any title.
				var dataContabil = ObterDataContabil(empresa, revenda, 'D', arquivo);

				if (dataEmissao <= dataContabil)
				{
					throw new BeltaroException("[Erro 2199] Livro Diário definitivo da contabilidade já emitido.");
				}

				dataContabil = ObterDataContabil(empresa, revenda, 'P', arquivo);

				// Contains matches substrings, so any Tipo that includes "CP" counts as payable
				// here.
				if (item.Tipo.Contains("CP") && !item.Status.Equals("EM") && dataEmissao <= dataContabil)
				{
					throw new BeltaroException("[Erro 2206] Diário do Contas a Pagar já emitido.");
				}

				dataContabil = ObterDataContabil(empresa, revenda, 'R', arquivo);

				if (item.Tipo.Contains("CR") && !item.Status.Equals("EM") && dataEmissao <= dataContabil)
				{
					throw new BeltaroException("[Erro 2205] Diário do Contas a Receber já emitido.");
				}

				dataContabil = ObterDataContabil(empresa, revenda, 'C', arquivo);

				if (item.Tipo.Contains("CH") && !item.Status.Equals("EM") && dataEmissao <= dataContabil)
				{
					throw new BeltaroException("[Erro 2207] Diário de Cheque Pré-Datado já emitido.");
				}

				dataContabil = ObterDataContabil(empresa, revenda, 'T', arquivo);

				if (item.Tipo.Contains("CT") && !item.Status.Equals("EM") && dataEmissao <= dataContabil)
				{
					throw new BeltaroException("[Erro 2387] Diário de Cartão já emitido.");
				}
			}
			// Reached only when no title failed. An empty list also returns true, though both
			// callers reject empty lists first.
			return true;
		}

		/// <summary>
		/// Counts CR titles of the operation with STATUS 'PT' that have a FIN_TITULO_PAGAMENTO row
		/// with TIPO_COBRANCA 'P' and a matching FAT_CLIENTE row. The join can give several rows
		/// per title, but only zero versus non-zero is used.
		/// </summary>
		private static string RetornarSqlTituloPagoTotalmentePorConta => @"select count(*) from (select FC.NOME as Nome,
                    FT.EMPRESA as Empresa,
                    FT.REVENDA as Revenda,
                    FT.TITULO as Titulo,
                    FT.DUPLICATA as Duplicata,
                    FT.CLIENTE as Cliente,
                    FT.TIPO as Tipo
               from FIN_TITULO FT,
                    FIN_TITULO_PAGAMENTO FTP,
                    FAT_CLIENTE FC
              where FT.EMPRESA = :empresa
                and FT.REVENDA = :revenda
                and FT.OPERACAO = :operacao
                and FT.TIPO = 'CR'
                and FT.STATUS = 'PT'
                and FC.CLIENTE = FT.CLIENTE
                and FTP.EMPRESA = FT.EMPRESA
                and FTP.REVENDA = FT.REVENDA
                and FTP.TITULO = FT.TITULO
                and FTP.DUPLICATA = FT.DUPLICATA
                and FTP.CLIENTE = FT.CLIENTE
                and FTP.TIPO = FT.TIPO
                and FTP.TIPO_COBRANCA = 'P') TITULOS";


		/// <summary>
		/// Returns false when such a title exists and true when none does, so true means
		/// cancellation may continue. The caller throws e2828 on false.
		/// </summary>
		private bool VerificarSeTituloFoiPagoTotalmentePorConta(int empresa, int revenda, int operacao)
		{
			try
			{
				var ExecutarSql = DbContext.ObterScalar<int>(RetornarSqlTituloPagoTotalmentePorConta,
					new
					{
						empresa,
						revenda,
						operacao
					});

				if (ExecutarSql > 0)
					return false;

				return true;

			}
			catch (Exception exception)
			{
				throw new BeltaroException(exception.Message);
			}
		}


		/// <summary>
		/// Two fixed queries returned together. One lists the operation's titles for a cliente; the
		/// other sums the payments of one title by its full key.
		/// </summary>
		private static (string SqlInfTitulo, string SqlFinTituloPagamento) RetornarSqlSeTemPagamento()
		{
			const string SqlInfTitulo = @"select FT.TITULO as Titulo,
                                FT.DUPLICATA as Duplicata,
                                FT.TIPO as Tipo
                           from FIN_TITULO FT
                          where FT.EMPRESA = :empresa
                            and FT.REVENDA = :revenda
                            and FT.CLIENTE = :cliente
                            and FT.OPERACAO = :operacao";

			const string SqlFinTituloPagamento = @"select sum(FTP.VAL_PAGAMENTO) as Pagamentos
                           from FIN_TITULO_PAGAMENTO FTP
                          where FTP.EMPRESA = :empresa
                            and FTP.REVENDA = :revenda
                            and FTP.CLIENTE = :cliente
                            and FTP.TITULO = :titulo
                            and FTP.DUPLICATA = :duplicata
                            and FTP.TIPO = :tipo";

			return (SqlInfTitulo, SqlFinTituloPagamento);
		}

		/// <summary>
		/// Reads Titulo, Duplicata and Tipo per row into FinTituloModel, as keys for the per-title
		/// payment query.
		/// </summary>
		private List<FinTituloModel> ExecutarSqlFinTitulo(int empresa, int revenda, int cliente, int operacao)
		{
			var sql = RetornarSqlSeTemPagamento();
			var parameters = new
			{
				empresa,
				revenda,
				cliente,
				operacao
			};

			var executarSql = DbContext.ObterLista<FinTituloModel>(sql.SqlInfTitulo, parameters, null, true);

			return executarSql;
		}

		private int ExecutarSqlFinTituloPagamento(int empresa, int revenda, int cliente, long titulo, string duplicata, string tipo)
		{
			var sql = RetornarSqlSeTemPagamento();
			var parameters = new
			{
				empresa,
				revenda,
				cliente,
				titulo,
				duplicata,
				tipo
			};

			// The sum of VAL_PAGAMENTO for a single title key is read as an int scalar.
			var executarSql = DbContext.ObterScalar<int>(sql.SqlFinTituloPagamento, parameters);

			return executarSql;
		}


		/// <summary>
		/// Returns true at the first title whose payment sum is above zero, skipping the rest. No
		/// titles means false. Errors from either query are rewrapped with their message only.
		/// </summary>
		private bool VerificarSeTemPagamento(int empresa, int revenda, int cliente, int operacao)
		{
			try
			{
				var executarSql = ExecutarSqlFinTitulo(empresa, revenda, cliente, operacao);

				if (executarSql is null || executarSql.Count == 0)
				{
					return false;
				}

				// Every title returned for the operation is checked for payments.
				foreach (var tituloFin in executarSql)
				{
					var executarSqlFinTituloPagamento = ExecutarSqlFinTituloPagamento(empresa, revenda, cliente, tituloFin.Titulo, tituloFin.Duplicata, tituloFin.Tipo);

					if (executarSqlFinTituloPagamento > 0)
					{
						return true;
					}
				}

				return false;
			}
			catch (Exception e)
			{
				throw new BeltaroException(e.Message);
			}
		}


		/// <summary>
		/// Counts FAT_MOVIMENTO_CAPA notes whose FATOPERACAO_ORIGINAL points back to this operation
		/// and whose STATUS is 'F'.
		/// </summary>
		private static string RetornarSqlVerificaSeTemDevolucao => @"select count(FMC.NUMERO_NOTA_FISCAL) as QtdNota
                       from FAT_MOVIMENTO_CAPA FMC
                      WHERE FMC.EMPRESA = :empresa
                        AND FMC.REVENDA = :revenda
                        AND FMC.FATOPERACAO_ORIGINAL = :operacao
                        AND FMC.STATUS = 'F'";

		/// <summary>
		/// Like the paid-title check, this returns false when any such note exists and true
		/// otherwise. The caller throws e2830 on false.
		/// </summary>
		private bool VerificarSeTemDevolucao(int empresa, int revenda, int operacao)
		{
			try
			{
				var ExecutarSql = DbContext.ExecuteScalar<int>(RetornarSqlVerificaSeTemDevolucao,
					new
					{
						empresa,
						revenda,
						operacao
					});

				if (ExecutarSql > 0)
					return false;

				return true;
			}
			catch (Exception exception)
			{
				throw new BeltaroException(exception.Message);
			}

		}

		/// <summary>
		/// Every check either passes or throws, so true is returned only when all pass. The order
		/// decides which error the user sees when several apply.
		/// </summary>
		public bool VerificarContabilidadeSePodeCancelarNf(int empresa, int revenda, int cliente, int operacao, DateTime dataEmissao, string arquivo)
		{
			var listaDeTitulos = BuscarTipoDoTitulo(empresa, revenda, operacao);

			if (listaDeTitulos == null || listaDeTitulos.Count == 0)
			{
				return true;
			}

			if (!ValidarDataContabil(empresa, revenda, operacao, dataEmissao, arquivo))
			{
				throw new BeltaroException($"[Erro e2912] A NF-e do arquivo [{arquivo}] possui a data de emissã menor ou igual a data contábil do MelveLin.\nAjuste a data da contabilidade para cancelar a nota.");
			}

			if (!VerificarSeTituloFoiPagoTotalmentePorConta(empresa, revenda, operacao))
			{
				throw new BeltaroException($"[Erro e2828] A NF-e do arquivo [{arquivo}] já possui o título pago.\n Estorne no financeiro par cancelar a nota.");
			}

			// cliente is used only by this payment check; the other checks filter by empresa,
			// revenda and operacao.
			if (VerificarSeTemPagamento(empresa, revenda, cliente, operacao))
			{
				throw new BeltaroException($"[Erro e2829] A NF-e do arquivo [{arquivo}] já teve seu pagamento realizado!\n Antes de cancelar, deve estornar o financeiro.");
			}

			if (!VerificarSeTemDevolucao(empresa, revenda, operacao))
			{
				throw new BeltaroException($"[Erro e2830] A NF-e do arquivo [{arquivo}] possui devolução, por isso não pode ser cancelada!\n Cancele a devolução primeiro.");
			}

			return true;
		}

		/// <summary>
		/// Row shape for BuscarTipoDoTitulo, holding only the query's Tipo and Status columns.
		/// </summary>
		private class Titulo
		{
			public string Tipo { get; }
			public string Status { get; }
		}
	}
}
