/*
 * Builds the vehicle inventory report. It reads the inventory rows for the given parameters and
 * turns each one into a detail row with page numbers, a running total and company header data. It
 * then appends summary rows and loads everything into a dataset that RelatoriosModulo renders in
 * one of two layouts. GeraRelatorio calls PopulaDataSet, which calls ObterListaInventario; that
 * method walks the sorted rows once, upserting up to three summary lists, and then the Add*
 * methods turn those lists into extra rows. Each row carries Hide* flags that select the band it
 * shows, plus string keys (GroupExpression, SubGroupExpression, PageGroupExpression) that place it
 * in groups and pages. In definitive printing, page numbers start after a stored counter, and the
 * category summary writes its page number back to that counter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Pecas.Modulos;
using System.Linq;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
	public class RelatorioPecInventarioVeiculos : BaseModulo
	{
		/// <summary>
		/// Report name rendered when parametros.UtilizaModelo7 is false; the next constant is the
		/// one rendered when it is true.
		/// </summary>
		private const string NOME_RELATORIO = "PecInventarioVeiculos";
		private const string NOME_RELATORIO_MODELO_7 = "PecInventarioVeiculosModelo7";

		/// <summary>
		/// Filled once per GeraRelatorio call through PopulaDataSet; a second call on the same
		/// instance inserts the rows again into the same table.
		/// </summary>
		private readonly PecInventarioVeiculosDS DataSet;
		/// <summary>
		/// True for the standard layout and false for the model 7 layout; it decides the page size,
		/// the group keys, the hidden columns and which summaries are built.
		/// </summary>
		private readonly bool defaultReport;
		private readonly MelveLin.DTO.Models.Pecas.PecParametrosInventarioVeiculos parametros;
		public RelatorioPecInventarioVeiculos(MelveLin.DTO.Models.Pecas.PecParametrosInventarioVeiculos parametros)
		{
			DataSet = new PecInventarioVeiculosDS();
			this.parametros = parametros;
			defaultReport = !parametros.UtilizaModelo7;
			// Registers the code-page encoding provider, so that Encoding.GetEncoding can resolve
			// legacy code pages for the rest of the process; it runs again on every construction.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
		}

		/// <summary>
		/// Fills the dataset first and then renders it under the report name that defaultReport
		/// selects, returning the rendered bytes.
		/// </summary>
		public Byte[] GeraRelatorio()
		{
			PopulaDataSet();

			if (defaultReport)
				return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet);

			return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO_MODELO_7, DataSet);
		}

		/// <summary>
		/// Converts the built rows to an array and inserts them into the InventarioVeiculos table
		/// of the dataset.
		/// </summary>
		private void PopulaDataSet()
		{
			List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> reportItens = ObterListaInventario();

			GerenciadorDataSet.Insere(DataSet.InventarioVeiculos, reportItens.ToArray());
		}

		/// <summary>
		/// Produces the detail rows followed by the summary rows. The input is sorted so that each
		/// company/branch pair, and within it each Situacao and each new/used flag, forms one
		/// contiguous run; the paging counters and break checks below depend on that order.
		/// </summary>
		private List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> ObterListaInventario()
		{
			VeiCategoriaVeiculoModulo veiCategoriaVeiculoModulo = new VeiCategoriaVeiculoModulo();
			// The cost module is created once for the whole loop and is only used when the
			// personalized inventario parameter is 'S'.
			CalculoCustoVeiculoModulo calculoCustoVeiculoModulo = new CalculoCustoVeiculoModulo(null);
			VeiculoCompartilhadoModulo _compartilhadoMod = new VeiculoCompartilhadoModulo();
			GerRevendaModulo _revendaModulo = new GerRevendaModulo();
			FatNumeracaoLivrosModulo fatNumeracaoLivrosModulo = new FatNumeracaoLivrosModulo();

			List<MelveLin.DTO.Models.Pecas.PecInventarioVeiculosModel> itensReport = new PecInventarioVeiculosModulo()
				.ObterListaInventarioVeiculos(parametros).OrderBy(x => x.QuebraEmpresa)
				.ThenBy(x => x.QuebraRevenda)
				.ThenBy(x => x.Situacao)
				.ThenBy(x => x.NovoUsado).ToList();

			// Loop state that carries the previous row's values: new/used flag, company:branch
			// key, group key, the running cost total, and the cost computed for the current row.
			char? NovoUsado = null;
			string qebraAtual = string.Empty;
			string subQuebraAtual = string.Empty;
			decimal totalItem = 0;
			decimal acumulador = 0;
			decimal valCustoContabil = 0;

			// The parameter is read for the company and branch given in parametros, not for each
			// row's own company; a missing value counts as 'N'.
			char? imprimeInventarioFormatoContabil = new VeiParametroModulo().ObterParametro<char?>(parametros.Empresa, parametros.Revenda, "INVENTARIO_PERSONALIZADO");
			bool utilizaInventarioNovoFormatoSP = imprimeInventarioFormatoContabil.GetValueOrDefault('N') == 'S';
			// SelecionarPor value 3 turns on the Situacao-level grouping and the selection band,
			// but only in the standard layout.
			bool exibeResumoQtdePoderTerceiros = parametros.SelecionarPor == 3;

			List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> reportItens = new List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel>();
			List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumo = new List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel>();
			List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoNovosUsados = new List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel>();
			List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoIndicaPropriedade = new List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel>();
			MelveLin.DTO.Models.Geral.DadosRevendaModel dadosRevendaModel = null;
			int folha = 1;
			int linhaLivro = 1;
			// Lines per page before a page break: 49 in the standard layout, 46 when the selection
			// band is shown, and 60 in the model 7 layout.
			int linhasMax = 49;
			int? registroInventario = null;
			if (defaultReport && exibeResumoQtdePoderTerceiros)
			{
				linhasMax = 46;
			}
			if (!defaultReport)
			{
				linhasMax = 60;
			}			
			// Each pass builds one detail row, advances the page counters, and then feeds the row
			// into the summary lists, which must see the page number already assigned.
			foreach (MelveLin.DTO.Models.Pecas.PecInventarioVeiculosModel item in itensReport)
			{
				// Detail rows show only the detail band; every summary band starts hidden and is
				// only shown by the rows the Add* methods create.
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel reportItem = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel
				{
					Empresa = item.QuebraEmpresa,
					Revenda = item.QuebraRevenda,
					SituacaoPagar = item.SituacaoPagar,
					Veiculo = item.Veiculo,
					Situacao = item.Situacao,
					Chassi = item.Chassi,
					DtaEstoqueExistentes = parametros.DataReferencia.ToString("dd/MM/yyyy"),
					IdentificacaoLabel = "IDENTIFICAÇAO",
					HideRowExpression = false,
					HideRowResumoExpression = true,
					HideRowUsadosExpression = true,
					HideRowNovosExpression = true,
					HideRowNovosUsadosExpression = true,
					HideRowTotalExpression = true,
					HideRowIndicaPropriedade = true,
					HideRowIndicaPropriedadeTotalExpression = true,
					HideRowSelecaoExpression = !exibeResumoQtdePoderTerceiros
				};
				// With SelecionarPor 3 in the standard layout, groups also break on Situacao. For
				// example, company 1, branch 2, situation A and flag 'N' give "1:2:A" and
				// "1:2:A:N". Otherwise the keys are "1:2" and "1:2:N". A null flag leaves an empty
				// last segment, as in "1:2:".
				if (defaultReport && exibeResumoQtdePoderTerceiros)
				{
					reportItem.GroupExpression = $"{item.QuebraEmpresa}:{item.QuebraRevenda}:{item.Situacao}";
					reportItem.SubGroupExpression = $"{item.QuebraEmpresa}:{item.QuebraRevenda}:{item.Situacao}:{item.NovoUsado}";
				}
				else
				{
					reportItem.GroupExpression = $"{item.QuebraEmpresa}:{item.QuebraRevenda}";
					reportItem.SubGroupExpression = $"{item.QuebraEmpresa}:{item.QuebraRevenda}:{item.NovoUsado}";
				}
				// The branch data is looked up only when the company:branch pair changes; later
				// rows of the same pair reuse the previous result.
				if ($"{item.QuebraEmpresa}:{item.QuebraRevenda}" != qebraAtual)
				{
					dadosRevendaModel = _revendaModulo.ObterInformacoesRevenda(item.QuebraEmpresa, item.QuebraRevenda);
				}
				// When the lookup returns null, the name, CNPJ and state registration stay unset
				// on every row of that pair.
				if (dadosRevendaModel != null)
				{
					reportItem.DesEmpresa = dadosRevendaModel.NomeFantasia;
					reportItem.DesRevenda = dadosRevendaModel.RazaoSocial;
					reportItem.CNPJ = dadosRevendaModel.Cnpj.FormataCgcCpf();
					reportItem.InscricaoEstadual = dadosRevendaModel.InscricaoEstadual;
				}
				// Only the column label depends on UtilizaModeloP7; the layout itself is chosen by
				// defaultReport.
				if (parametros.UtilizaModeloP7)
				{
					reportItem.DescricaoLabel = "DISCRIMINAÇÃO";
				}
				else
				{
					reportItem.DescricaoLabel = "DESCRIÇÃO";
				}
				// The first four characters of Dados are read as the year, characters 5–6 as the
				// month and 8–9 as the day, and they are rearranged to day/month/year. Text from
				// index 11 on is taken as the invoice number. When Dados has twelve or fewer
				// characters, the whole trimmed text becomes Nota.
				if (!string.IsNullOrEmpty(item.Dados))
				{
					if (item.Dados.Length > 12)
					{
						reportItem.Nota = item.Dados.Substring(11, item.Dados.Length - 11).Trim();
					}
					else
					{
						reportItem.Nota = item.Dados.Trim();
					}
					if (item.Dados.Length > 8)
					{
						reportItem.DataEntrada = item.Dados.Substring(8, 2) + "/" + item.Dados.Substring(5, 2) + "/" + item.Dados.Substring(0, 4);
					}
				}

				// Model description and identification are cut to 26 and 18 characters to fit
				// their columns; null values stay null.
				if (item.DesModelo?.Length > 26)
					reportItem.DesModelo = item.DesModelo.Substring(0, 26);
				else
					reportItem.DesModelo = item.DesModelo;

				if (item.Identificacao?.Length > 18)
					reportItem.Identificacao = item.Identificacao.Substring(0, 18);
				else 
					reportItem.Identificacao = item.Identificacao;

				// Only rows that have a new/used flag count as a unit. A flag of 'N' or 'U' sets
				// the label, any other value leaves DesNovoUsado unset, and a null flag gives a
				// quantity of "0" and leaves QtdeUnidade at its default.
				if (item.NovoUsado.HasValue)
				{
					// The fiscal code is padded to ten digits (8703 becomes "0000008703"); a null
					// code prints as "0000000000".
					reportItem.PosicaoFiscal = item.PosicaoFiscal.GetValueOrDefault().ToString("0000000000");
					reportItem.Qtde = "1";
					reportItem.QtdeUnidade = 1;
					if (item.NovoUsado == 'N')
					{
						reportItem.DesNovoUsado = "NOVOS";
					}
					else if (item.NovoUsado == 'U')
					{
						reportItem.DesNovoUsado = "USADOS";
					}
				}
				else
				{
					reportItem.Qtde = "0";
				}
				// In the personalized format, the cost is recomputed per vehicle for the reference
				// date with mode "I". Otherwise the stored cost is used, and null counts as zero.
				if (utilizaInventarioNovoFormatoSP)
				{
					MelveLin.DTO.Models.Veiculo.CalculaCustoContabilData calculaCustoContabilData = new MelveLin.DTO.Models.Veiculo.CalculaCustoContabilData(item.QuebraEmpresa, item.QuebraRevenda, item.Veiculo, item.Formula, parametros.DataReferencia, "I", parametros.TipoDataOs);
					valCustoContabil = calculoCustoVeiculoModulo.CalculaCustoContabil(calculaCustoContabilData);
				}

				if (utilizaInventarioNovoFormatoSP)
					reportItem.ValCustoContabil = valCustoContabil;
				else
					reportItem.ValCustoContabil = item.ValCustoContabil.GetValueOrDefault();

				// The running total never resets between companies. It is formatted in pt-BR, so
				// 1234.5 becomes "1.234,50".
				totalItem = reportItem.ValCustoContabil;
				acumulador += totalItem;
				reportItem.Acumulador = acumulador.ToString("N2", new CultureInfo("pt-BR"));
				// The standard layout blanks the optional columns. Model 7 instead builds a
				// discrimination text from chassis plus the untruncated model description, capped
				// at 42 characters, and an I.P. note.
				if (defaultReport)
				{
					OcultaCamposDefaultReport(reportItem);
				}
				else
				{
					reportItem.Discriminacao = item.Chassi + item.DesModelo;
					if(reportItem.Discriminacao?.Length > 42)
						reportItem.Discriminacao = reportItem.Discriminacao.Substring(0, 42);
					reportItem.Observacao = $" I.P.:{item.IndicaPropriedade}";
				}

				// Page line accounting: a new group adds 4 header lines, a change of new/used flag
				// adds 2, and model 7 with ImprimeQtdePoderTerceiros adds 5 more. For example, 44
				// + 4 reaches 48, and with the 46-line limit that row starts a new page.
				if (subQuebraAtual != reportItem.GroupExpression)
				{
					linhaLivro += 4;
				}
				if (NovoUsado != item.NovoUsado)
				{
					linhaLivro += 2;
					if (!defaultReport)
					{
						if (parametros.ImprimeQtdePoderTerceiros)
						{
							linhaLivro += 5;
						}
					}
				}
				if (linhaLivro >= linhasMax)
				{
					folha++;
					linhaLivro = 1;
				}
				else
				{
					linhaLivro++;
				}
				if ($"{item.QuebraEmpresa}:{item.QuebraRevenda}" != qebraAtual)
				{
					folha = 1;
					linhaLivro = 1;
				}
				// Definitive printing offsets page 1 by the stored FOLHA_REGINVENTARIO. A stored
				// 20 makes the first page 21. When no value is stored, 1 is added, giving page 2.
				// A stored 0 keeps the page at 1, so the lookup repeats on the next row.
				if (parametros.ImpressaoDefinitiva && folha == 1)
				{
					// The stored registration number is read together with the page offset, and
					// outside definitive printing it stays null in FolhaLivro.
					folha += fatNumeracaoLivrosModulo.ObterCampo<int?>(item.QuebraEmpresa, item.QuebraRevenda, "FOLHA_REGINVENTARIO") ?? folha;
					registroInventario = fatNumeracaoLivrosModulo.ObterCampo<int?>(item.QuebraEmpresa, item.QuebraRevenda, "REGISTRO_INVENTARIO");
				}
				reportItem.Folha = folha;
				reportItem.FolhaLivro = $"{folha}   /   {registroInventario}";
				// The page number is padded to ten digits, so page keys compare correctly as
				// strings: "1:2:0000000009" sorts before "1:2:0000000010".
				reportItem.PageGroupExpression = $"{item.QuebraEmpresa}:{item.QuebraRevenda}:{folha:0000000000}";
				// The previous-row state is updated only after the page logic, because the checks
				// above compare against the previous row's values.
				qebraAtual = $"{item.QuebraEmpresa}:{item.QuebraRevenda}";
				subQuebraAtual = reportItem.GroupExpression;
				NovoUsado = item.NovoUsado;

				// The new/used summary is built in every layout; the I.P. summary only in model 7
				// with ImprimeQtdePoderTerceiros; the category summary only in the standard
				// layout.
				UpdateInsertItemResumoNovosUsados(totalItem, itensResumoNovosUsados, item, reportItem);

				if (parametros.ImprimeQtdePoderTerceiros && !defaultReport)
				{
					UpdateInsertItensResumoIndicaPropriedade(totalItem, itensResumoIndicaPropriedade, item, reportItem);
				}

				if (defaultReport)
				{
					UpdateInsertItensResumo(veiCategoriaVeiculoModulo, totalItem, itensResumo, item, reportItem);
				}

				reportItens.Add(reportItem);
			}

			// Summary rows follow all detail rows in this order: category, new/used, new+used
			// total, I.P., I.P. total, and the general total. The category and new/used lists are
			// empty when their layout does not fill them.
			AddItensResumo(reportItens, itensResumo);

			AddResumoNovosUsados(reportItens, itensResumoNovosUsados);

			// The new+used total only adds information when groups also break on Situacao, which
			// is the condition checked here.
			if (defaultReport && exibeResumoQtdePoderTerceiros)
			{
				AddResumoNovosUsadosTotal(reportItens, itensResumoNovosUsados);
			}

			if (parametros.ImprimeQtdePoderTerceiros && !defaultReport)
			{
				AddResumoIndicaPropriedade(reportItens, itensResumoIndicaPropriedade);
				AddResumoIndicaPropriedadeTotal(reportItens, itensResumoIndicaPropriedade);
			}

			// The general total runs in every layout and reads the same new/used list as the
			// per-flag summary.
			AddResumoTotal(reportItens, itensResumoNovosUsados);

			return reportItens;
		}

		/// <summary>
		///  Resumo quantidade de veículos pertencentes após quebra de: Empresa Revenda Novo/Usado I.P
		/// </summary>
		private static void AddResumoIndicaPropriedadeTotal(List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> reportItens, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoIndicaPropriedade)
		{
			decimal totalReportAux = 0;
			// Sorted by group and merged per group and I.P. value. The stable sort keeps the
			// insertion order inside a group, so Last() supplies the header and page fields of the
			// entry added last. Quantities and totals are summed across the group's new/used
			// sub-groups.
			foreach (var item in itensResumoIndicaPropriedade.OrderBy(x => x.GroupExpression)
				.GroupBy(x => new { x.GroupExpression, x.IndicaPropriedade })
				.Select(x => new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel
				{
					GroupExpression = x.Key.GroupExpression,
					PageGroupExpression = x.Last().PageGroupExpression,
					SubGroupExpression = x.Last().SubGroupExpression,
					FolhaLivro = x.Last().FolhaLivro,
					DesEmpresa = x.Last().DesEmpresa,
					DesRevenda = x.Last().DesRevenda,
					CNPJ = x.Last().CNPJ,
					InscricaoEstadual = x.Last().InscricaoEstadual,
					DtaEstoqueExistentes = x.Last().DtaEstoqueExistentes,
					NovoUsado = x.Last().NovoUsado,
					IndicaPropriedade = x.Key.IndicaPropriedade,
					Quantidade = x.Sum(y => y.Quantidade),
					TotalResumo = x.Sum(y => y.TotalResumo)
				})
				.ToList())
			{
				totalReportAux += item.TotalResumo;
				// An I.P. total row shows only its own band; the fixed "ZZZZ" sub-group key and a
				// QtdeUnidade of -1 set it apart from the detail rows of the same group and page.
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel modelTemp = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel
				{
					Empresa = item.Empresa,
					Revenda = item.Revenda,
					HideRowExpression = true,
					HideRowResumoExpression = true,
					HideRowNovosExpression = true,
					HideRowUsadosExpression = true,
					HideRowNovosUsadosExpression = true,
					HideRowTotalExpression = true,
					HideRowSelecaoExpression = true,
					HideRowIndicaPropriedade = true,
					HideRowIndicaPropriedadeTotalExpression = false,
					PageGroupExpression = item.PageGroupExpression,
					GroupExpression = item.GroupExpression,
					SubGroupExpression = "ZZZZ",
					FolhaLivro = item.FolhaLivro,
					QtdeResumo = item.Quantidade,
					TotalResumo = item.TotalResumo,
					DesEmpresa = item.DesEmpresa,
					DesRevenda = item.DesRevenda,
					CNPJ = item.CNPJ,
					InscricaoEstadual = item.InscricaoEstadual,
					DtaEstoqueExistentes = item.DtaEstoqueExistentes,
					QtdeUnidade = -1,
					DesIndicaPropriedade = $"I.P. {item.IndicaPropriedade}",
					Total = item.TotalResumo.ToString("N2", new CultureInfo("pt-BR"))
				};
				reportItens.Add(modelTemp);
			}
		}

		/// <summary>
		///  Resumo quantidade de veículos pertencentes após quebra de: Empresa Revenda Novo/Usado I.P
		/// </summary>
		private static void AddResumoIndicaPropriedade(List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> reportItens, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoIndicaPropriedade)
		{
			// Merges entries per group, sub-group and I.P. value. The upsert method already keeps
			// one entry per sub-group and I.P., so each group here usually holds a single entry.
			foreach (var item in itensResumoIndicaPropriedade.OrderBy(x => x.GroupExpression)
				.GroupBy(x => new { x.GroupExpression, x.SubGroupExpression, x.IndicaPropriedade })
				.Select(x => new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel
				{
					GroupExpression = x.Key.GroupExpression,
					PageGroupExpression = x.Last().PageGroupExpression,
					SubGroupExpression = x.Key.SubGroupExpression,
					FolhaLivro = x.Last().FolhaLivro,
					DesEmpresa = x.Last().DesEmpresa,
					DesRevenda = x.Last().DesRevenda,
					CNPJ = x.Last().CNPJ,
					InscricaoEstadual = x.Last().InscricaoEstadual,
					DtaEstoqueExistentes = x.Last().DtaEstoqueExistentes,
					NovoUsado = x.Last().NovoUsado,
					IndicaPropriedade = x.Key.IndicaPropriedade,
					Quantidade = x.Sum(y => y.Quantidade),
					TotalResumo = x.Sum(y => y.TotalResumo)
				})
				.ToList())
			{
				// The ":Z" suffix on the sub-group key marks this as the closing row of its
				// sub-group; in ordinal order, 'Z' follows digits and the letters N and U.
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel modelTemp = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel
				{
					Empresa = item.Empresa,
					Revenda = item.Revenda,
					HideRowExpression = true,
					HideRowResumoExpression = true,
					HideRowNovosExpression = true,
					HideRowUsadosExpression = true,
					HideRowNovosUsadosExpression = true,
					HideRowTotalExpression = true,
					HideRowSelecaoExpression = true,
					HideRowIndicaPropriedade = false,
					HideRowIndicaPropriedadeTotalExpression = true,
					PageGroupExpression = item.PageGroupExpression,
					GroupExpression = item.GroupExpression,
					SubGroupExpression = $"{item.SubGroupExpression}:Z",
					FolhaLivro = item.FolhaLivro,
					QtdeResumo = item.Quantidade,
					TotalResumo = item.TotalResumo,
					DesEmpresa = item.DesEmpresa,
					DesRevenda = item.DesRevenda,
					CNPJ = item.CNPJ,
					InscricaoEstadual = item.InscricaoEstadual,
					DtaEstoqueExistentes = item.DtaEstoqueExistentes,
					Total = item.TotalResumo.ToString("N2", new CultureInfo("pt-BR")),
					DesIndicaPropriedade = $"I.P. {item.IndicaPropriedade}"
				};
				reportItens.Add(modelTemp);
			}
		}

		/// <summary>
		///  Resumo quantidade de veículos pertencentes após quebra de: Empresa Revenda
		///  Separador no final para organizar a validação do modelo Novos e Usados e Total Novos+Usados
		/// </summary>
		private static void AddResumoNovosUsadosTotal(List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> reportItens, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoNovosUsados)
		{
			// Ordering by group and then by page key makes Last() the entry on the highest page of
			// each group, so the total row lands on that group's final page.
			foreach (var item in itensResumoNovosUsados.OrderBy(x => x.GroupExpression).ThenBy(x => x.PageGroupExpression).GroupBy(x => x.GroupExpression)
				.Select(x => new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel
				{
					GroupExpression = x.Key,
					PageGroupExpression = x.Last().PageGroupExpression,
					SubGroupExpression = x.Last().SubGroupExpression,
					FolhaLivro = x.Last().FolhaLivro,
					DesEmpresa = x.Last().DesEmpresa,
					DesRevenda = x.Last().DesRevenda,
					CNPJ = x.Last().CNPJ,
					InscricaoEstadual = x.Last().InscricaoEstadual,
					DtaEstoqueExistentes = x.Last().DtaEstoqueExistentes,
					Quantidade = x.Sum(y => y.Quantidade),
					TotalResumo = x.Sum(y => y.TotalResumo)
				}).ToList())
			{
				// The ":ZZ" suffix on the last sub-group key separates this row from the ":Z" rows
				// that AddResumoNovosUsados adds for the same sub-group.
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel modelTemp = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel
				{
					Empresa = item.Empresa,
					Revenda = item.Revenda,
					HideRowExpression = true,
					HideRowResumoExpression = true,
					HideRowNovosExpression = true,
					HideRowUsadosExpression = true,
					HideRowNovosUsadosExpression = false,
					HideRowTotalExpression = true,
					HideRowSelecaoExpression = true,
					HideRowIndicaPropriedade = true,
					HideRowIndicaPropriedadeTotalExpression = true,
					PageGroupExpression = item.PageGroupExpression,
					GroupExpression = item.GroupExpression,
					SubGroupExpression = $"{item.SubGroupExpression}:ZZ",
					FolhaLivro = item.FolhaLivro,
					QtdeResumo = item.Quantidade,
					TotalResumo = item.TotalResumo,
					DesEmpresa = item.DesEmpresa,
					DesRevenda = item.DesRevenda,
					CNPJ = item.CNPJ,
					InscricaoEstadual = item.InscricaoEstadual,
					DtaEstoqueExistentes = item.DtaEstoqueExistentes,
					Total = item.TotalResumo.ToString("N2", new CultureInfo("pt-BR"))
				};
				reportItens.Add(modelTemp);
			}
		}

		/// <summary>
		///  Resumo quantidade de veículos pertencentes após quebra de: Empresa Revenda
		///  Separador no final para organizar a subordinação Novos Usados no relatório
		/// </summary>
		private static void AddResumoNovosUsados(List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> reportItens, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoNovosUsados)
		{
			// Adds one row per new/used entry, in the order the entries were first created, with
			// no merging.
			foreach (MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel item in itensResumoNovosUsados)
			{
				// 78 and 85 are the character codes of 'N' and 'U', so exactly one of these two
				// bands shows for those flags, and neither shows for a null or other flag.
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel modelTemp = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel
				{
					Empresa = item.Empresa,
					Revenda = item.Revenda,
					HideRowExpression = true,
					HideRowResumoExpression = true,
					HideRowNovosExpression = item.NovoUsado != 78,
					HideRowUsadosExpression = item.NovoUsado != 85,
					HideRowNovosUsadosExpression = true,
					HideRowTotalExpression = true,
					HideRowSelecaoExpression = true,
					HideRowIndicaPropriedade = true,
					HideRowIndicaPropriedadeTotalExpression = true,
					PageGroupExpression = item.PageGroupExpression,
					GroupExpression = item.GroupExpression,
					SubGroupExpression = $"{item.SubGroupExpression}:Z",
					FolhaLivro = item.FolhaLivro,
					QtdeResumo = item.Quantidade,
					TotalResumo = item.TotalResumo,
					DesEmpresa = item.DesEmpresa,
					DesRevenda = item.DesRevenda,
					CNPJ = item.CNPJ,
					InscricaoEstadual = item.InscricaoEstadual,
					DtaEstoqueExistentes = item.DtaEstoqueExistentes,
					Total = item.TotalResumo.ToString("N2", new CultureInfo("pt-BR"))
				};
				reportItens.Add(modelTemp);
			}
		}

		/// <summary>
		///  Resumo quantidade de veículos pertencentes após quebra de: Empresa Revenda
		/// </summary>
		private void AddItensResumo(List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> reportItens, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumo)
		{
			// Instance method, because it reads parametros to decide whether to save the page
			// counter.
			FatNumeracaoLivrosModulo fatNumeracaoLivrosModulo = new FatNumeracaoLivrosModulo();

			int folha = 0;
			int? registro = 0;
			string qebraAtual = string.Empty;
			
			// Sorting by company, branch and category keeps each company:branch pair contiguous,
			// so the page is computed once per pair.
			itensResumo = itensResumo
				.OrderBy(x => x.Empresa)
				.ThenBy(x => x.Revenda)
				.ThenBy(x => x.CategoriaVeiculo)
				.ToList();

			foreach (var item in itensResumo)
			{
				if ($"{item.Empresa}:{item.Revenda}" != qebraAtual)
				{
					// The summary page is the pair's highest detail page plus one. For example,
					// detail pages 21 to 23 put the category summary on page 24. Summary rows
					// never set Folha, so they do not affect the maximum.
					folha = reportItens
						.Where(x => x.Empresa == item.Empresa
							&& x.Revenda == item.Revenda)
						.GroupBy(x => new { x.Empresa, x.Revenda })
						.Select(x => x.Max(y => y.Folha)).FirstOrDefault()
						+ 1;

					registro = fatNumeracaoLivrosModulo.ObterCampo<int?>(item.Empresa, item.Revenda, "REGISTRO_INVENTARIO");

					// In definitive printing, the summary page is saved as FOLHA_REGINVENTARIO,
					// and the next definitive run offsets its first page by that value.
					if (parametros.ImpressaoDefinitiva)
					{
						fatNumeracaoLivrosModulo.GravarCampo(item.Empresa, item.Revenda, "FOLHA_REGINVENTARIO", folha);
					}
				}

				// The fixed group key "ZZZ" and the ":Z" suffix on the page key put the category
				// summary on a page of its own after the pair's last detail page.
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel modelTemp = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel
				{
					Empresa = item.Empresa,
					Revenda = item.Revenda,
					HideRowExpression = true,
					HideRowResumoExpression = false,
					HideRowNovosExpression = true,
					HideRowUsadosExpression = true,
					HideRowNovosUsadosExpression = true,
					HideRowTotalExpression = true,
					HideRowSelecaoExpression = true,
					HideRowIndicaPropriedade = true,
					HideRowIndicaPropriedadeTotalExpression = true,
					GroupExpression = "ZZZ",
					PageGroupExpression = $"{item.Empresa}:{item.Revenda}:{folha:0000000000}:Z",
					FolhaLivro = $"{folha} / {registro}",
					CategoriaVeiculo = item.CategoriaVeiculo,
					DesCategoriaVeiculo = item.DesCategoriaVeiculo,
					QtdeResumo = item.Quantidade,
					TotalResumo = item.TotalResumo,
					DesEmpresa = item.DesEmpresa,
					DesRevenda = item.DesRevenda,
					CNPJ = item.CNPJ,
					InscricaoEstadual = item.InscricaoEstadual,
					DtaEstoqueExistentes = item.DtaEstoqueExistentes
				};
				qebraAtual = $"{item.Empresa}:{item.Revenda}";

				reportItens.Add(modelTemp);
			}
		}

		/// <summary>
		///  Atualiza/insere itens do resumo quantidade de veículos agrupados por: Empresa Revenda Categoria
		/// </summary>
		private static void UpdateInsertItensResumo(VeiCategoriaVeiculoModulo veiCategoriaVeiculoModulo, decimal valCustoContabil, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumo, MelveLin.DTO.Models.Pecas.PecInventarioVeiculosModel itemInventarioVeiculo, MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel reportItem)
		{
			// Entries are keyed by category plus company:branch, so one category's count and cost
			// add up across every Situacao and new/used value of that pair.
			if (itensResumo.Exists(x => x.CategoriaVeiculo == itemInventarioVeiculo.CategoriaVeiculo && $"{x.Empresa}:{x.Revenda}" == $"{reportItem.Empresa}:{reportItem.Revenda}"))
			{
				foreach (MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel item in itensResumo.Where(x => x.CategoriaVeiculo == itemInventarioVeiculo.CategoriaVeiculo && $"{x.Empresa}:{x.Revenda}" == $"{reportItem.Empresa}:{reportItem.Revenda}"))
				{
					item.Quantidade += 1;
					item.TotalResumo += valCustoContabil;
				}
			}
			else
			{
				// The description is fetched only when a category is first seen; a missing
				// description prints as "NÃO ENCONTRADA".
				string dscCatVeiculo = veiCategoriaVeiculoModulo.ObterDesCategoriaVeiculo(itemInventarioVeiculo.QuebraEmpresa, itemInventarioVeiculo.CategoriaVeiculo);
				if (string.IsNullOrEmpty(dscCatVeiculo))
				{
					dscCatVeiculo = "NÃO ENCONTRADA";
				}
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel itemResumo = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel
				{
					Empresa = reportItem.Empresa,
					Revenda = reportItem.Revenda,
					GroupExpression = reportItem.GroupExpression,
					CategoriaVeiculo = itemInventarioVeiculo.CategoriaVeiculo,
					Quantidade = 1,
					DesCategoriaVeiculo = dscCatVeiculo,
					TotalResumo = valCustoContabil,
					DesEmpresa = reportItem.DesEmpresa,
					DesRevenda = reportItem.DesRevenda,
					CNPJ = reportItem.CNPJ,
					InscricaoEstadual = reportItem.InscricaoEstadual,
					DtaEstoqueExistentes = reportItem.DtaEstoqueExistentes
				};
				itensResumo.Add(itemResumo);
			}
		}

		/// <summary>
		///  Atualiza/insere itens do resumo quantidade de veículos agrupados por: Empresa Revenda Novo/Usado I.P
		/// </summary>
		private static void UpdateInsertItensResumoIndicaPropriedade(decimal valCustoContabil, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoIndicaPropriedade, MelveLin.DTO.Models.Pecas.PecInventarioVeiculosModel itemInventarioVeiculo, MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel reportItem)
		{
			// Existence is checked per sub-group and I.P. value, but the refresh below runs per
			// group and I.P. value, so every entry of the group with the same I.P. moves to the
			// current row's page.
			bool itemResumoExist = itensResumoIndicaPropriedade.Exists(x => x.SubGroupExpression == reportItem.SubGroupExpression && x.IndicaPropriedade == itemInventarioVeiculo.IndicaPropriedade);
			foreach (MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel itemResumo in itensResumoIndicaPropriedade.Where(x => x.GroupExpression == reportItem.GroupExpression && x.IndicaPropriedade == itemInventarioVeiculo.IndicaPropriedade))
			{
				itemResumo.PageGroupExpression = reportItem.PageGroupExpression;
				itemResumo.FolhaLivro = reportItem.FolhaLivro;
			}
			// An existing entry adds one unit and the row's cost and takes the latest running
			// total.
			if (itemResumoExist)
			{
				foreach (MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel item in itensResumoIndicaPropriedade.Where(x => x.SubGroupExpression == reportItem.SubGroupExpression && x.IndicaPropriedade == itemInventarioVeiculo.IndicaPropriedade))
				{
					item.PageGroupExpression = reportItem.PageGroupExpression;
					item.FolhaLivro = reportItem.FolhaLivro;
					item.Quantidade += 1;
					item.TotalResumo += valCustoContabil;
					item.Acumulador = reportItem.Acumulador;
				}
			}
			else
			{
				// A new entry starts at zero units when the row has no new/used flag; later rows
				// of that same sub-group still add one each.
				int qtde = 1;
				if (!itemInventarioVeiculo.NovoUsado.HasValue)
				{
					qtde = 0;
				}
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel itemResumo = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel
				{
					Empresa = reportItem.Empresa,
					Revenda = reportItem.Revenda,
					PageGroupExpression = reportItem.PageGroupExpression,
					GroupExpression = reportItem.GroupExpression,
					SubGroupExpression = reportItem.SubGroupExpression,
					NovoUsado = itemInventarioVeiculo.NovoUsado,
					FolhaLivro = reportItem.FolhaLivro,
					DesEmpresa = reportItem.DesEmpresa,
					DesRevenda = reportItem.DesRevenda,
					CNPJ = reportItem.CNPJ,
					InscricaoEstadual = reportItem.InscricaoEstadual,
					DtaEstoqueExistentes = reportItem.DtaEstoqueExistentes,
					Quantidade = qtde,
					TotalResumo = valCustoContabil,
					Acumulador = reportItem.Acumulador,
					IndicaPropriedade = itemInventarioVeiculo.IndicaPropriedade
				};
				itensResumoIndicaPropriedade.Add(itemResumo);
			}
		}

		/// <summary>
		/// Runs after the running total is set, so switching off accumulated values also blanks the
		/// running total that the summary methods copy from this row.
		/// </summary>
		private void OcultaCamposDefaultReport(MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel reportItem)
		{
			if (!parametros.ImprimirNumeroNFEntrada)
			{
				reportItem.Nota = string.Empty;
			}
			if (!parametros.ImprimirDataEntrada)
			{
				reportItem.DataEntrada = string.Empty;
			}
			if (!parametros.ImprimirValoresAcumulados)
			{
				reportItem.Acumulador = string.Empty;
			}
			if (!parametros.ImprimirSituacaoContasPagar)
			{
				reportItem.SituacaoPagar = string.Empty;
			}
			if (!parametros.ImprimirIdentificacao)
			{
				reportItem.Identificacao = string.Empty;
				reportItem.IdentificacaoLabel = string.Empty;
			}
		}

		/// <summary>
		///  Atualiza/insere itens do resumo quantidade de veículos agrupados por: Empresa Revenda Novo/Usado, sendo que a quebra interna é Empresa Revenda Novos Usados com separador Z para não ter erro na validação
		/// </summary>
		private static void UpdateInsertItemResumoNovosUsados(decimal totalItem, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoNovosUsados, MelveLin.DTO.Models.Pecas.PecInventarioVeiculosModel reportItem, MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel itemRelatorio)
		{
			// Parameter names are swapped here: reportItem is the inventory row and itemRelatorio
			// is the report row. Entries are keyed by the sub-group key. Each update moves the
			// entry to the row's page and running total, so the summary follows the sub-group's
			// last page.
			if (itensResumoNovosUsados.Exists(x => x.SubGroupExpression == itemRelatorio.SubGroupExpression))
			{
				foreach (MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel item in itensResumoNovosUsados.Where(x => x.SubGroupExpression == itemRelatorio.SubGroupExpression))
				{
					item.PageGroupExpression = itemRelatorio.PageGroupExpression;
					item.FolhaLivro = itemRelatorio.FolhaLivro;
					item.Quantidade += 1;
					item.TotalResumo += totalItem;
					item.Acumulador = itemRelatorio.Acumulador;
				}
			}
			else
			{
				// A sub-group first seen with a null flag starts at zero units, while its cost is
				// still added to the total.
				int qtde = 1;
				if (!reportItem.NovoUsado.HasValue)
				{
					qtde = 0;
				}
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel itemResumo = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel
				{
					Empresa = itemRelatorio.Empresa,
					Revenda = itemRelatorio.Revenda,
					PageGroupExpression = itemRelatorio.PageGroupExpression,
					GroupExpression = itemRelatorio.GroupExpression,
					SubGroupExpression = itemRelatorio.SubGroupExpression,
					NovoUsado = reportItem.NovoUsado,
					FolhaLivro = itemRelatorio.FolhaLivro,
					DesEmpresa = itemRelatorio.DesEmpresa,
					DesRevenda = itemRelatorio.DesRevenda,
					CNPJ = itemRelatorio.CNPJ,
					InscricaoEstadual = itemRelatorio.InscricaoEstadual,
					DtaEstoqueExistentes = itemRelatorio.DtaEstoqueExistentes,
					Quantidade = qtde,
					TotalResumo = totalItem,
					Acumulador = itemRelatorio.Acumulador
				};
				itensResumoNovosUsados.Add(itemResumo);
			}
		}

		/// <summary>
		///   Totalizador Geral
		/// </summary>
		private static void AddResumoTotal(List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> itensReport, List<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel> itensResumoNovosUsados)
		{
			// Running sum across company:branch pairs. For example, pairs with 100 and 50 get
			// Total strings "100,00" and "150,00", while each row's TotalResumo stays 100 and 50.
			decimal totalItemReportPaginaAnterior = 0;
			// Groups are formed in order of first appearance after sorting by group and page key,
			// and Last() takes the entry with the highest group and page key of each pair.
			foreach (var item in itensResumoNovosUsados.OrderBy(x => x.GroupExpression).ThenBy(x => x.PageGroupExpression).GroupBy(x => new { x.Empresa, x.Revenda })
				.Select(x => new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosResumoModel
				{
					Empresa = x.Key.Empresa,
					Revenda = x.Key.Revenda,
					GroupExpression = x.Last().GroupExpression,
					PageGroupExpression = x.Last().PageGroupExpression,
					FolhaLivro = x.Last().FolhaLivro,
					DesEmpresa = x.Last().DesEmpresa,
					DesRevenda = x.Last().DesRevenda,
					CNPJ = x.Last().CNPJ,
					InscricaoEstadual = x.Last().InscricaoEstadual,
					DtaEstoqueExistentes = x.Last().DtaEstoqueExistentes,
					Quantidade = x.Sum(y => y.Quantidade),
					TotalResumo = x.Sum(y => y.TotalResumo)
				}).ToList())
			{
				totalItemReportPaginaAnterior += item.TotalResumo;
				// The general total shows only its own band and uses the fixed sub-group key
				// "ZZZ".
				MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel modelTemp = new MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel
				{
					Empresa = item.Empresa,
					Revenda = item.Revenda,
					HideRowExpression = true,
					HideRowResumoExpression = true,
					HideRowNovosExpression = true,
					HideRowUsadosExpression = true,
					HideRowNovosUsadosExpression = true,
					HideRowTotalExpression = false,
					HideRowSelecaoExpression = true,
					HideRowIndicaPropriedade = true,
					HideRowIndicaPropriedadeTotalExpression = true,
					PageGroupExpression = item.PageGroupExpression,
					GroupExpression = item.GroupExpression,
					SubGroupExpression = "ZZZ",
					FolhaLivro = item.FolhaLivro,
					QtdeResumo = item.Quantidade,
					TotalResumo = item.TotalResumo,
					DesEmpresa = item.DesEmpresa,
					DesRevenda = item.DesRevenda,
					CNPJ = item.CNPJ,
					InscricaoEstadual = item.InscricaoEstadual,
					DtaEstoqueExistentes = item.DtaEstoqueExistentes,
					Total = totalItemReportPaginaAnterior.ToString("N2", new CultureInfo("pt-BR"))
				};
				itensReport.Add(modelTemp);
			}
		}
	}
}
