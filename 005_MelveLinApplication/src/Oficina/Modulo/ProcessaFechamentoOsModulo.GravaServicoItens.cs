/*
 * Writes per-line discounts for a work order's services and parts to the database, then corrects
 * one line so that the line discounts add up to the discount computed on the summed line values.
 * GravaServico walks ServicosOs and GravaItens walks PecasOs. ProcessaSolicitados picks between
 * the solicited tables, keyed by Contato and NroSolicitacao, and the OFI_*_OS tables, keyed by
 * NroOs, and AtualizarOrcadas also mirrors the values into the OFI_*_ORCAMENTO tables. Both
 * methods read discount percentages, item lists and keys from fields filled elsewhere in the
 * partial class, and every DbContext call here passes DbTransaction. GravaItens also computes ICMS
 * as discount per part launch and spreads it back over the launches in proportion to their value,
 * while ValidaMotivoICMSDesonerado demands a desoneration motive when PvValICMSComoDesconto is
 * positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Pecas.Modulos;
using MelveLin.Geral;
using MelveLin.Pecas;
using MelveLin.Fabrica.Valvivia;
using MelveLin.Fabrica.Chrysler;
using MelveLin.Faturamento;
using MelveLin.Financeiro;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Fabrica.Ralretor;
using MelveLin.Fabrica.GM;
using MelveLin.Fabrica.Lorneren;
using MelveLin.Fabrica.DRARORO;
using MelveLin.Fabrica.Zentemex;
using MelveLin.Fabrica.RENNOTIA;
using MelveLin.Fabrica.Drabetix;
using MelveLin.Tordavo;
using MelveLin.Fabrica.Renault;
using MelveLin.Fabrica.Scania;
using MelveLin.Fabrica.Selrozo;
using MelveLin.Contabilidade;
using MelveLin.CRM;
using MelveLin.GestaoMateriaisConsumo;
using MelveLin.IntegracaoContabil;
using System.Linq.Expressions;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MelveLin.Application.Oficina.Modulo
{
	public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
	{
		#region METODO PRIVADO GRAVAR SERVICO
		/// <summary>
		/// Sums each discounted service line's gross value and discount into
		/// ValorTotalServicoVendaTotal and ValorDescontoServicoVendaTotal, and remembers the line
		/// with the largest gross value so the final rounding difference can be placed on it. The
		/// comparison is strict, so among equal lines the first one wins. ProcessaSolicitados moves
		/// the target from OFI_SERVICO_OS to OFI_SERVICO_SOLICITADO and widens which TipoDesconto
		/// values are discounted.
		/// </summary>
		private void GravaServico(bool ProcessaSolicitados = false, bool AtualizarOrcadas = false)
		{
			decimal ValorDescontoServicoVendaTotal,
			ValorTotalServicoVendaTotal,
			ValorLancamentoTopServico;

			ValorDescontoServicoVendaTotal = default;
			ValorTotalServicoVendaTotal = default;
			ValorLancamentoTopServico = default;

			// These identify the largest discounted line and stay 0 until a line with a positive
			// gross value is discounted.
			int NroLancamentoTopServico = 0,
				NroSolicitacaoTopServico = 0,
				NroLancamentoSolMaiorServico = 0;

			string sqlUpdate, sqlSelect, sqlUpdateServico;

			foreach (var ServicoItem in ServicosOs)
			{
				// Lines rejected by PodeAtualizarItem for their TipoServicoOs, or by
				// PermiteDesconto (called with item 0 for services), are neither written nor
				// counted in the totals.
				var PodeAlterar = PodeAtualizarItem(ServicoItem.TipoServicoOs);

				if (PodeAlterar)
				{
					var beAcrescDesc = PermiteDesconto(ServicoItem.AcrescimoDesconto, ServicoItem.Kit, 0);

					if (beAcrescDesc)
					{
						//descontos de mao de obra
						bool AplicarDescMo = false;

						// With ProcessaSolicitados every TipoDesconto except 'I' is discounted;
						// otherwise only 'G' and 'N' are, and lines of any other type keep their
						// stored discount untouched.
						if (ProcessaSolicitados)
						{
							if (ServicoItem.TipoDesconto != 'I')
								AplicarDescMo = true;
						}
						else
						{
							if (ServicoItem.TipoDesconto == 'G' || ServicoItem.TipoDesconto == 'N')
								AplicarDescMo = true;
						}

						if (AplicarDescMo)
						{

							object ServicoParams;
							// Three cases. With no PerDescontoMo, a positive promo percentage
							// applies alone; with neither percentage, a zero discount is written
							// with TipoDesconto 'N'. With PerDescontoMo set, the promo is applied
							// first and PerDescontoMo is applied to the remainder.
							if (PerDescontoMo == 0) //Não usa desconto de mao de obra na mao de obra e pecas
							{
								if (PerDescontoMoBeltaroPromo > 0) //é usado desconto promocional
								{
									// Example: Quantidade 2 and ValServico 50 give 100.00, and a
									// PerDescontoMoBeltaroPromo of 10 gives 10.00. The stored
									// percentage is PerDescontoMoTotal, or 0 when the amount came
									// out 0.
									var ValorTotalServico = (ServicoItem.Quantidade * ServicoItem.ValServico).Arredonda(2);
									var ValorDescontoServico = (ValorTotalServico * (PerDescontoMoBeltaroPromo / 100)).Arredonda(2);

									ValorDescontoServicoVendaTotal += ValorDescontoServico;
									ValorTotalServicoVendaTotal += ValorTotalServico;

									if (ValorTotalServico > ValorLancamentoTopServico)
									{
										ValorLancamentoTopServico = ValorTotalServico;
										NroLancamentoTopServico = ServicoItem.NroLancamento;
										NroSolicitacaoTopServico = ServicoItem.NroSolicitacao;
										NroLancamentoSolMaiorServico = ServicoItem.NroLancamentoSol;
									}

									// ISS and INSS retained are written as 0 in this branch, while
									// the PerDescontoMo branch below copies them from the line.
									ServicoParams = new
									{
										Empresa,
										Revenda,
										NroOs,
										ServicoItem.NroLancamento,
										ServicoItem.NroLancamentoSol,
										ServicoItem.Servico,
										PerDesconto = ValorDescontoServico == 0 ? 0 : PerDescontoMoTotal,
										ValDesconto = ValorDescontoServico,
										ValIssRetido = 0,
										ValInssRetido = 0,
										ValDescontoFranquia = 0,
										ValDescontoIrrf = 0,
										TipoDesconto = 'G',
										ServicoItem.Contato,
										ServicoItem.NroSolicitacao
									};
								}
								else
								{
									// Lines in this case add nothing to the totals and cannot be
									// chosen as the largest line.
									ServicoParams = new
									{
										Empresa,
										Revenda,
										NroOs,
										ServicoItem.NroLancamento,
										ServicoItem.NroLancamentoSol,
										ServicoItem.Servico,
										PerDesconto = 0,
										ValDesconto = 0,
										ValIssRetido = 0,
										ValInssRetido = 0,
										ValDescontoFranquia = 0,
										ValDescontoIrrf = 0,
										TipoDesconto = 'N',
										ServicoItem.Contato,
										ServicoItem.NroSolicitacao
									};
								}
							}
							else
							{
								// The two discounts compound rather than add. With 100.00, a promo
								// of 10 and a PerDescontoMo of 5, the promo takes 10.00 and the
								// second takes 5% of 90.00, or 4.50, for 14.50 in ValDesconto.
								// Each part is passed through Arredonda(2) on its own before they
								// are summed.
								var ValorTotalServico = (ServicoItem.Quantidade * ServicoItem.ValServico).Arredonda(2);
								var ValorDescontoServicoBeltaroPromo = (ValorTotalServico * (PerDescontoMoBeltaroPromo / 100)).Arredonda(2);
								var ValorDescontoServicoBeltaroPromoQualidade = ((ValorTotalServico - ValorDescontoServicoBeltaroPromo) * (PerDescontoMo / 100)).Arredonda(2);

								ValorDescontoServicoVendaTotal += ValorDescontoServicoBeltaroPromo + ValorDescontoServicoBeltaroPromoQualidade;
								ValorTotalServicoVendaTotal += ValorTotalServico;

								if (ValorTotalServico > ValorLancamentoTopServico)
								{
									ValorLancamentoTopServico = ValorTotalServico;
									NroLancamentoTopServico = ServicoItem.NroLancamento;
									NroSolicitacaoTopServico = ServicoItem.NroSolicitacao;
									NroLancamentoSolMaiorServico = ServicoItem.NroLancamentoSol;
								}

								ServicoParams = new
								{
									Empresa,
									Revenda,
									NroOs,
									ServicoItem.NroLancamento,
									ServicoItem.NroLancamentoSol,
									ServicoItem.Servico,
									PerDesconto = ValorDescontoServicoBeltaroPromo + ValorDescontoServicoBeltaroPromoQualidade == 0 ? 0 : PerDescontoMoTotal,
									ValDesconto = ValorDescontoServicoBeltaroPromo + ValorDescontoServicoBeltaroPromoQualidade,//Descontos Beltaro Fidelidade + Descontos Qualidade juntos
									ValIssRetido = (decimal?)ServicoItem.ValISSRetido,
									ValInssRetido = ServicoItem.ValInssRetido,
									ValDescontoFranquia = 0,
									ValDescontoIrrf = 0,
									TipoDesconto = 'G',
									ServicoItem.Contato,
									ServicoItem.NroSolicitacao
								};
							}
							// The solicited table gets only the percentage and the amount, keyed
							// by Contato and NroSolicitacao. The OS table also gets the retained
							// taxes, franchise and IRRF values and TipoDesconto, keyed by NroOs,
							// NroLancamento and Servico.
							if (ProcessaSolicitados)
							{
								sqlUpdate = @"update OFI_SERVICO_SOLICITADO set PER_DESCONTO = :PerDesconto,
                                                                      VAL_DESCONTO = :ValDesconto
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and CONTATO = :Contato
                                       and NRO_LANCAMENTO = :NroLancamento
                                       and NRO_SOLICITACAO = :NroSolicitacao ";
							}
							else
							{
								sqlUpdate = @"update OFI_SERVICO_OS set PER_DESCONTO = :PerDesconto,
                                                              VAL_DESCONTO = :ValDesconto,
                                                              VAL_ISS_RETIDO = :ValIssRetido,
                                                              VAL_INSS_RETIDO = :ValInssRetido,
                                                              VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
                                                              VAL_DESCONTO_IRRF = :ValDescontoIrrf,
                                                              TIPO_DESCONTO = :TipoDesconto
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and NRO_OS = :NroOs
                                       and NRO_LANCAMENTO = :NroLancamento
                                       and SERVICO = :Servico ";
							}
							// Each line is written at once, before the totals are complete, so the
							// closing adjustment below later rewrites one of these rows.
							_ = DbContext.Execute(sqlUpdate,
												  ServicoParams,
												  DbTransaction);
							// The budget row is matched on the line's NroLancamentoSol, not on its
							// NroLancamento.
							if (AtualizarOrcadas)
							{
								sqlUpdate = @"update OFI_SERVICO_ORCAMENTO set PER_DESCONTO = :PerDesconto,
                                                                     VAL_DESCONTO = :ValDesconto
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and CONTATO = :Contato
                                       and NRO_LANCAMENTO = :NroLancamentoSol
                                       and NRO_SOLICITACAO = :NroSolicitacao ";
								_ = DbContext.Execute(sqlUpdate,
													  ServicoParams,
													  DbTransaction);
							}
						}
					}
				}
			}
			// Closing adjustment. The discount recomputed on the summed gross value can differ
			// from the sum of the per-line discounts because each line was rounded on its own.
			// Example: lines summing 200.00 at 15% should give 30.00. If the rounded line
			// discounts add to only 29.99, the largest line's stored VAL_DESCONTO is read back and
			// raised by 0.01.
			if (PerDescontoMoTotal > 0)
			{
				var ValorDescontoVendaCalc = (ValorTotalServicoVendaTotal * (PerDescontoMoTotal / 100)).Arredonda(2);
				if (ValorDescontoVendaCalc.CompareValue(ValorDescontoServicoVendaTotal, 0.005) != 0)
				{
					// The largest line's stored value is read back and then written again as an
					// absolute amount, not as a relative SQL increment.
					decimal ValorDescontoServicoItem;
					if (ProcessaSolicitados)
					{
						sqlSelect = @"select VAL_DESCONTO
                                  from OFI_SERVICO_SOLICITADO
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and CONTATO = :Contato
                                   and NRO_LANCAMENTO = :NroLancamento
                                   and NRO_SOLICITACAO = :NroSolicitacao";

						// In this mode the key uses the class field Contato, not the line's own
						// Contato as the per-line updates did.
						ValorDescontoServicoItem = DbContext.ExecuteScalar<decimal>(sqlCommand: sqlSelect,
																					parameters: new
																					{
																						Empresa,
																						Revenda,
																						Contato,
																						NroLancamento = NroLancamentoTopServico,
																						NroSolicitacao = NroSolicitacaoTopServico
																					},
																					transaction: DbTransaction);

						// The whole difference is subtracted when the lines were over-discounted
						// and added when they fell short, so the change lands on this single row.
						if (ValorDescontoServicoVendaTotal > ValorDescontoVendaCalc)
							ValorDescontoServicoItem -= (ValorDescontoServicoVendaTotal - ValorDescontoVendaCalc).Arredonda(2);
						else
							ValorDescontoServicoItem += (ValorDescontoVendaCalc - ValorDescontoServicoVendaTotal);

						// When the adjusted amount becomes 0 the percentage is cleared as well, so
						// the row does not keep a percentage with a zero amount.
						sqlUpdateServico = @"UPDATE OFI_SERVICO_SOLICITADO set VAL_DESCONTO = :VlrDesconto " +
											(ValorDescontoServicoItem == 0 ? ", PER_DESCONTO = 0 " : "") +
									  @"where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato
                                    and NRO_LANCAMENTO = :NroLancamento
                                    and NRO_SOLICITACAO = :NroSolicitacao ";

						_ = DbContext.Execute(sqlUpdateServico,
											  new
											  {
												  VlrDesconto = ValorDescontoServicoItem,
												  Empresa,
												  Revenda,
												  Contato,
												  NroLancamento = NroLancamentoTopServico,
												  NroSolicitacao = NroSolicitacaoTopServico
											  },
											  DbTransaction);
					}
					else
					{
						//GERAÇÃO DE NOTA POR OS DE VENDAS, SOMENTE CONTEMPLANDO 1 PQ
						sqlSelect = @"select VAL_DESCONTO
                                  from OFI_SERVICO_OS
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and NRO_OS = :NroOs
                                   and NRO_LANCAMENTO = :NroLancamento";

						// Here only NroOs and the largest NroLancamento select the row; SERVICO is
						// not part of this key, unlike the per-line update.
						ValorDescontoServicoItem = DbContext.ExecuteScalar<decimal>(sqlCommand: sqlSelect,
																					parameters: new
																					{
																						Empresa,
																						Revenda,
																						NroOs,
																						NroLancamento = NroLancamentoTopServico
																					},
																					transaction: DbTransaction);

						if (ValorDescontoServicoVendaTotal > ValorDescontoVendaCalc)
							ValorDescontoServicoItem -= (ValorDescontoServicoVendaTotal - ValorDescontoVendaCalc).Arredonda(2);
						else
							ValorDescontoServicoItem += ValorDescontoVendaCalc - ValorDescontoServicoVendaTotal;

						sqlUpdateServico = @"UPDATE OFI_SERVICO_OS set VAL_DESCONTO = :VlrDesconto " +
										(ValorDescontoServicoItem == 0 ? ", PER_DESCONTO = 0 " : "") +
								  @"where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_OS = :NroOs
                                and NRO_LANCAMENTO = :NroLancamento ";

						_ = DbContext.Execute(sqlUpdateServico,
											  new
											  {
												  VlrDesconto = ValorDescontoServicoItem,
												  Empresa,
												  Revenda,
												  NroOs,
												  NroLancamento = NroLancamentoTopServico
											  },
											  DbTransaction);
					}
					// The budget row of the largest line gets the same adjusted absolute amount,
					// found by NroLancamentoSolMaiorServico and NroSolicitacaoTopServico.
					if (AtualizarOrcadas)
					{
						sqlUpdateServico = @"UPDATE OFI_SERVICO_ORCAMENTO set VAL_DESCONTO = :VlrDesconto " +
											(ValorDescontoServicoItem == 0 ? ", PER_DESCONTO = 0 " : "") +
									  @"where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato
                                    and NRO_LANCAMENTO = :NroLancamentoSol
                                    and NRO_SOLICITACAO = :NroSolicitacao ";

						_ = DbContext.Execute(sqlUpdateServico,
											  new
											  {
												  VlrDesconto = ValorDescontoServicoItem,
												  Empresa,
												  Revenda,
												  Contato,
												  NroLancamentoSol = NroLancamentoSolMaiorServico,
												  NroSolicitacao = NroSolicitacaoTopServico
											  },
											  DbTransaction);
					}
				}
			}
		}
		#endregion

		#region METODO PRIVADO GRAVAR ITENS
		/// <summary>
		/// Each entry of PecasOs is a consolidated line per stock item. For each one the individual
		/// launches are loaded, and the discount is set and written per launch. On the way it
		/// gathers the totals, the largest launch and the ICMS-as-discount sums that feed the two
		/// closing blocks: first the ICMS redistribution, then the discount rounding adjustment.
		/// </summary>
		private void GravaItens(bool ProcessaSolicitados = false, bool AtualizarOrcadas = false)
		{
			decimal ValorDescontoPecaVenda,
					ValorTotalPeca,
					ValorTotalPecaContador,
					ValorDescontoQualidadePecaVenda,
					ValorTotalDescIcmsComoDescVenda,
					ValorAliquotaIcmsComoDesconto,
					ValorLancamentoTopPecas;

			// A single chained assignment sets all seven accumulators to zero.
			ValorDescontoPecaVenda =
			ValorTotalPeca =
			ValorTotalPecaContador =
			ValorDescontoQualidadePecaVenda =
			ValorTotalDescIcmsComoDescVenda =
			ValorAliquotaIcmsComoDesconto =
			ValorLancamentoTopPecas = default;

			int NroLancamentoTopPecas = 0,
				NroSolicitacaoMaiorPeca = 0,
				NroLancamentoSolMaiorPeca = 0;

			// TotIcmsComoDesconto is a class field, zeroed here and added to below, so it reflects
			// only this call.
			TotIcmsComoDesconto = 0;

			string sqlUpdate;

			foreach (var PecaOs in PecasOs)
			{
				// QtdeRestante spreads the consolidated Quantidade over the launches so that their
				// valued quantities add up to it. Example: Quantidade 5 with launches of 3 and 4
				// values the first at 3 units, leaving 2, and the second at the remaining 2 rather
				// than its own 4. It is reduced only in the branches that compute a discount.
				decimal QtdeRestante = PecaOs.Quantidade;//controle pra fração de item

				var PodeAlterar = PodeAtualizarItem(PecaOs.TipoServicoOs);

				if (PodeAlterar)
				{
					var beAcrescDesc = PermiteDesconto(PecaOs.AcrescimoDesconto, PecaOs.Kit, PecaOs.ItemEstoque);

					if (beAcrescDesc)
					{
						List<FechaOsPecasOsParaUpdateModel> PecasOsParaUpdate = new List<FechaOsPecasOsParaUpdateModel>();


						// Launches come from the solicited or the OS source depending on
						// ProcessaSolicitados, and both are fetched by ItemEstoque alone.
						if (ProcessaSolicitados)
							PecasOsParaUpdate = ObterPecasSolicitadaParaUpdate(PecaOs.ItemEstoque);
						else
							PecasOsParaUpdate = ObterPecasOsParaUpdate(PecaOs.ItemEstoque);

						foreach (var lancamentoPecaOs in PecasOsParaUpdate)
						{
							// Only launches with the same kit (when the consolidated line has
							// one), the same TipoServico and the same SecaoOficina are handled.
							// The others are skipped without being written.
							if ((PecaOs.Kit == null || PecaOs.Kit == lancamentoPecaOs.Kit) &&
								(lancamentoPecaOs.TipoServico == PecaOs.TipoServico) &&
								(lancamentoPecaOs.SecaoOficina == PecaOs.SecaoOficina))
							{
								// Only launches with TipoDesconto 'G' or 'N' are candidates. A kit
								// launch is dropped when BuscaDescontoKit returns 0 for its kit,
								// and launches that fail here or in the next test are not written
								// at all.
								var Desconto = false;
								if (lancamentoPecaOs.TipoDesconto == 'G' || lancamentoPecaOs.TipoDesconto == 'N')
									Desconto = true;

								if (lancamentoPecaOs.Kit != null && pecKitModulo.BuscaDescontoKit(Empresa, lancamentoPecaOs.Kit.Value, DbTransaction) == 0)
									Desconto = false;

								// Só concede o desconto se a peça tenha sido lançada ininterruptamente
								if (Desconto &&
									lancamentoPecaOs.TipoLancamento == 1 &&
									lancamentoPecaOs.ValUnitario == PecaOs.ValUnitario)
								{
									// Without PerDescontoPeca, a positive promo percentage applies
									// alone. With neither, the launch is written with a zero
									// discount, zero ICMS as discount and TipoDesconto 'N'.
									if (PerDescontoPeca == 0)
									{
										if (PerDescontoPecaBeltaroPromo > 0)
										{
											decimal ValorTotal = default;
											decimal ValorDesconto = default;
											//trecho que calcula o valor total do lançamento de PQ corrigindo qualquer erro por fração de item.
											if (QtdeRestante > lancamentoPecaOs.Quantidade)
											{
												ValorTotal = Math.Round(lancamentoPecaOs.Quantidade * lancamentoPecaOs.ValUnitario, 2);
												QtdeRestante -= lancamentoPecaOs.Quantidade;
											}
											else
											{
												ValorTotal = Math.Round(QtdeRestante * lancamentoPecaOs.ValUnitario, 2);
												QtdeRestante = 0;
											}
											// Example: 2 units at 45.50 give 91.00, and a promo of
											// 10 gives 9.10, stored with PerDesconto 10.
											ValorDesconto = Math.Round(ValorTotal * (PerDescontoPecaBeltaroPromo / 100), 2);

											ValorDescontoPecaVenda += ValorDesconto;
											ValorTotalPeca += ValorTotal;

											lancamentoPecaOs.ValDesconto = ValorDesconto;
											lancamentoPecaOs.PerDesconto = ValorDesconto == 0 ? 0 : PerDescontoPecaBeltaroPromo;
											lancamentoPecaOs.TipoDesconto = 'G';
											lancamentoPecaOs.ValDescontoFranquia = 0.00m;

											if (ValorTotal > ValorLancamentoTopPecas)
											{
												ValorLancamentoTopPecas = ValorTotal;
												NroLancamentoTopPecas = lancamentoPecaOs.NroLancamento;
												NroSolicitacaoMaiorPeca = lancamentoPecaOs.NroSolicitacao;
												NroLancamentoSolMaiorPeca = lancamentoPecaOs.NroLancamentoSol ?? 0;
											}
										}
										else
										{
											lancamentoPecaOs.PerDesconto = 0;
											lancamentoPecaOs.ValDesconto = 0;
											lancamentoPecaOs.ValDescontoFranquia = 0.00m;
											lancamentoPecaOs.ValIcmsComoDesconto = 0.00m;
											lancamentoPecaOs.TipoDesconto = 'N';
										}
									}
									else
									{
										decimal PercDescontoAplicar = 0;

										// With DescontoCfeGrupo 'S', the group percentage from
										// BuscaDescontoGrupoPeca caps PerDescontoPeca. With
										// PerDescontoPeca 10, a group value of 6 applies 6 and a
										// group value of 12 applies 10. A group value of 0 leaves
										// PercDescontoAplicar at 0.
										if (Parametros.Oficina.DescontoCfeGrupo.GetValueOrDefault('N') == 'S')
										{
											//buscar o desconto do grupo da peça, e aplica-lo caso seja menor que o selecionado
											PercDescontoAplicar = funcoesGeraisOficina.BuscaDescontoGrupoPeca(Empresa, Revenda, PecaOs.ItemEstoque, DbTransaction);
											if (PerDescontoPeca < PercDescontoAplicar)
												PercDescontoAplicar = PerDescontoPeca;
										}
										else
										{
											PercDescontoAplicar = PerDescontoPeca;
										}

										// When PercDescontoAplicar is 0, the launch keeps the
										// discount fields it was loaded with, adds nothing to the
										// totals and does not reduce QtdeRestante, but it is still
										// written back below.
										if (PercDescontoAplicar > 0)
										{
											decimal ValorTotal = default;
											decimal ValorDesconto = default;
											//trecho que calcula o valor total do lançamento de PQ corrigindo qualquer erro por fração de item.
											if (QtdeRestante > lancamentoPecaOs.Quantidade)
											{
												ValorTotal = Math.Round(lancamentoPecaOs.Quantidade * lancamentoPecaOs.ValUnitario, 2);
												QtdeRestante -= lancamentoPecaOs.Quantidade;
											}
											else
											{
												ValorTotal = Math.Round(QtdeRestante * lancamentoPecaOs.ValUnitario, 2);
												QtdeRestante = 0;
											}
											// The promo is taken first, then PercDescontoAplicar
											// on what remains. Example: ValorTotal 200.00 with a
											// promo of 5 gives 10.00, then 10% of 190.00 gives
											// 19.00. ValDesconto is 29.00 and PerDesconto is 100 ×
											// 29 / 200 = 14.50, the effective rate and not either
											// input. A ValorTotal of 0 gives PerDesconto 0 instead
											// of dividing by zero.
											var ValorDescontoPecaBeltaroPromo = Math.Round(ValorTotal * (PerDescontoPecaBeltaroPromo / 100), 2);
											ValorDesconto = Math.Round((ValorTotal - ValorDescontoPecaBeltaroPromo) * (PercDescontoAplicar / 100), 2);

											ValorDescontoPecaVenda += ValorDesconto + ValorDescontoPecaBeltaroPromo;
											ValorTotalPeca += ValorTotal;
											decimal PerDesconto = ValorTotal == 0 ? 0 : (new decimal(100) * (ValorDesconto + ValorDescontoPecaBeltaroPromo) / ValorTotal).Arredonda(2);

											lancamentoPecaOs.ValDesconto = ValorDesconto + ValorDescontoPecaBeltaroPromo;
											lancamentoPecaOs.PerDesconto = ValorDesconto + ValorDescontoPecaBeltaroPromo == 0 ? 0 : PerDesconto;
											lancamentoPecaOs.TipoDesconto = 'G';
											lancamentoPecaOs.ValDescontoFranquia = 0.00m;

											if (ValorTotal > ValorLancamentoTopPecas)
											{
												ValorLancamentoTopPecas = ValorTotal;
												NroLancamentoTopPecas = lancamentoPecaOs.NroLancamento;
												NroSolicitacaoMaiorPeca = lancamentoPecaOs.NroSolicitacao;
												NroLancamentoSolMaiorPeca = lancamentoPecaOs.NroLancamentoSol ?? 0;
											}
										}
									}
									//ICMS COMO DESCONTO
									if (Parametros.Cliente.IcmsComoDesconto.GetValueOrDefault(' ') == 'S' && !ProcessaSolicitados)
									{
										// ICMS as discount is computed only outside
										// ProcessaSolicitados, only with the client's
										// IcmsComoDesconto set to 'S', and only when
										// PerDescontoPeca is positive. Its base is the launch's
										// full Quantidade times ValUnitario, less the discount
										// just set, plus the consolidated line's freight,
										// insurance, packaging and financial charges.
										if (PerDescontoPeca > 0)
										{
											ValorTotalPecaContador = lancamentoPecaOs.Quantidade * lancamentoPecaOs.ValUnitario - lancamentoPecaOs.ValDesconto;

											decimal ValorIcmsComoDesconto = Convert.ToDecimal(FuncoesGerais.CalculaIcmsItem(PecaOs.ItemEstoque,
																  ClienteNf,
																  Parametros.Impostos.FatTipoTransacao.TipoTransacao,
																  ValorTotalPecaContador + PecaOs.ValFrete + PecaOs.ValSeguro + PecaOs.ValEmbalagem + PecaOs.ValEncargosFinanceiros,
																  null,
																  Empresa,
																  Revenda,
																  0));

											// The computed amount is stored on the launch whatever
											// the revenda settings are, and goes to
											// VAL_ICMS_COMO_DESCONTO in the OS update below.
											lancamentoPecaOs.ValIcmsComoDesconto = ValorIcmsComoDesconto;

											if (ValorIcmsComoDesconto > 0)
											{
												//verifica se o desconto será através textonota ou campo desconto
												if (Parametros.Revenda.ComoCalcularIcmsComoDesc.GetValueOrDefault(' ') == 'T')
												{
													// Only mode 'T' without IcmsdesoneradoNovaformula
													// feeds the totals used for redistribution. The rate
													// comes from the first launch accumulated, while the
													// ICMS total is still 0, and is then used for every
													// item.
													if (Parametros.Revenda.IcmsdesoneradoNovaformula.GetValueOrDefault(' ') != 'S')
													{
														ValorTotalDescIcmsComoDescVenda += ValorTotalPecaContador;
														if (ValorDescontoQualidadePecaVenda == 0)
															ValorAliquotaIcmsComoDesconto = RetornaAliqIcms(PecaOs.ItemEstoque);

														ValorDescontoQualidadePecaVenda += ValorIcmsComoDesconto;

														TotIcmsComoDesconto += ValorIcmsComoDesconto;
													}
												}
											}
										}
									}

									// The IRRF discount is set to zero on every launch that
									// reaches the write.
									lancamentoPecaOs.ValDescontoIrrf = 0.00m;

									// The solicited table gets only the percentage and the amount.
									// The OS table also gets the franchise, ICMS-as-discount and
									// IRRF values. The launch model itself is the parameter
									// object, so its current properties, including those set
									// above, are what get bound.
									if (ProcessaSolicitados)
									{
										sqlUpdate = @"UPDATE OFI_PECA_SOLICITADA set PER_DESCONTO = :PerDesconto,
                                                                               VAL_DESCONTO = :ValDesconto
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and CONTATO = :Contato
                                                   and NRO_SOLICITACAO = :NroSolicitacao
                                                   and NRO_LANCAMENTO = :NroLancamento ";
									}
									else
									{
										sqlUpdate = @"UPDATE OFI_PECA_OS set PER_DESCONTO = :PerDesconto,
                                                                       VAL_DESCONTO = :ValDesconto,
                                                                       VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
                                                                       VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto,
                                                                       VAL_DESCONTO_IRRF = :ValDescontoIrrf
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and NRO_OS = :NroOs
                                                   and NRO_LANCAMENTO = :NroLancamento
                                                   and ITEM_ESTOQUE = :ItemEstoque ";
									}
									DbContext.Execute(sqlUpdate, lancamentoPecaOs, DbTransaction);//atualiza os lançamentos da peça nos lancamentos ordinários após fechamento
									// The budget row is matched through the launch's
									// NroLancamentoSol.
									if (AtualizarOrcadas)
									{
										sqlUpdate = @"UPDATE OFI_PECA_ORCAMENTO SET VAL_DESCONTO = :ValDesconto,
					                                                      PER_DESCONTO = :PerDesconto
						                     WHERE EMPRESA = :Empresa
					                           AND REVENDA = :Revenda
					                           AND CONTATO = :Contato
					                           AND NRO_SOLICITACAO = :NroSolicitacao
					                           AND NRO_LANCAMENTO = :NroLancamentoSol ";
										DbContext.Execute(sqlUpdate, lancamentoPecaOs, DbTransaction);
									}
								}
							}
						}
					}
				}
			}

			//GAP 74153 e 74154
			//Realiza a ratificação do calculo do ICMS como desconto
			#region GeraICmsComoDescontoAlgoritmo
			if (ValorTotalDescIcmsComoDescVenda > 0)
			{
				// These are the same parameters that gated the accumulation above. The ICMS total
				// is recomputed as the summed base times the captured rate, and shared over the
				// launches in proportion to their net value. Example: a base of 1000.00 at 18
				// gives 180.00, and a launch of 333.33 gets 333.33 / 1000 × 180 = 59.9994, stored
				// as 60.00.
				if (Parametros.Revenda.ComoCalcularIcmsComoDesc.GetValueOrDefault(' ') == 'T')
				{
					if (Parametros.Revenda.IcmsdesoneradoNovaformula.GetValueOrDefault(' ') != 'S')
					{
						decimal ValorLancamentoIcms,
								ValorTotalLancamentosPecas,
								ValorTotalProdutoTextoNota;

						ValorLancamentoIcms =
						ValorTotalLancamentosPecas =
						ValorTotalProdutoTextoNota = default;

						decimal ValorIcmsComoDescontoCfe;
						decimal ValorMaiorPecaBase;
						int NroLancMaiorPecaBase = 0;
						// ValorDescontoQualidadePecaVenda is reused from here on as the recomputed
						// ICMS total, and its accumulated value is dropped.
						ValorDescontoQualidadePecaVenda = 0;

						// GroupBy with First visits each ItemEstoque once, since
						// ObterPecasOsParaUpdate returns all launches of that item in a single
						// call.
						foreach (FechaOsPecasOsModel PecaOs in PecasOs.GroupBy(p => p.ItemEstoque).Select(g => g.First()))
						{
							// This gives the same value on every pass, because it depends only on
							// totals from the first loop.
							ValorDescontoQualidadePecaVenda = Math.Round(ValorTotalDescIcmsComoDescVenda * (ValorAliquotaIcmsComoDesconto / 100), 2);
							ValorMaiorPecaBase = 0;
							List<FechaOsPecasOsParaUpdateModel> pecas = ObterPecasOsParaUpdate(PecaOs.ItemEstoque);
							//pega valores dos lançamentos de peca e mantem aliquota do icms
							foreach (var peca in pecas)
							{
								ValorIcmsComoDescontoCfe = peca.ValIcmsComoDesconto.GetValueOrDefault(0);
								// Only launches that received ICMS as discount above take part;
								// all other launches keep their stored value.
								if (ValorIcmsComoDescontoCfe > 0)
								{
									ValorLancamentoIcms = peca.Quantidade * peca.ValUnitario - peca.ValDesconto;
									if (ValorLancamentoIcms > ValorMaiorPecaBase)
									{
										ValorMaiorPecaBase = ValorLancamentoIcms;
										NroLancMaiorPecaBase = peca.NroLancamento;
									}
									peca.ValIcmsComoDesconto = Math.Round(ValorLancamentoIcms / ValorTotalDescIcmsComoDescVenda * ValorDescontoQualidadePecaVenda, 2);
									ValorTotalLancamentosPecas += peca.ValIcmsComoDesconto.Value;

									sqlUpdate = @"UPDATE OFI_PECA_OS set VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and NRO_OS = :NroOs
                                       and NRO_LANCAMENTO = :NroLancamento
                                       and ITEM_ESTOQUE = :ItemEstoque ";

									DbContext.Execute(sqlUpdate, peca, DbTransaction);//atualiza os lançamentos da peça nos lancamentos ordinários após fechamento
								}
							}
						}
						//localiza diferenca de icms como desconto comparado com o leaw
						ValorTotalProdutoTextoNota = ValorDescontoQualidadePecaVenda - ValorTotalLancamentosPecas;
						// CompareValue with a 0.001 tolerance decides whether a rest remains. The
						// rest, positive or negative, is added in SQL to that launch's stored
						// value, matched by NroOs and NroLancamento only.
						if (ValorTotalProdutoTextoNota.CompareValue(0, 0.001) != 0)
						{
							sqlUpdate = @"UPDATE OFI_PECA_OS set VAL_ICMS_COMO_DESCONTO = VAL_ICMS_COMO_DESCONTO + :DifIcmsComoDesc
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and NRO_OS = :NroOs
                               and NRO_LANCAMENTO = :NroLancamentoIcms ";

							DbContext.Execute(sqlUpdate,
											  new
											  {
												  DifIcmsComoDesc = ValorTotalProdutoTextoNota,
												  Empresa,
												  Revenda,
												  NroOs,
												  NroLancamentoIcms = NroLancMaiorPecaBase
											  }, DbTransaction);
						}
					}
				}
			}
			#endregion GeraICmsComoDescontoAlgoritmo

			// Discount rounding adjustment for parts. It works like the one for services, but it
			// is applied in SQL as VAL_DESCONTO plus or minus the difference instead of reading
			// the row first. Example: 200.00 at PerDescontoPecaTotal 15 should give 30.00, so line
			// discounts adding to 29.99 produce VAL_DESCONTO + 0.01 on the largest launch.
			// PER_DESCONTO is not touched.
			if (PerDescontoPecaTotal > 0)
			{
				decimal ValorDescontoPeca = Math.Round(ValorTotalPeca * (PerDescontoPecaTotal / 100), 2);
				if (ValorDescontoPeca.CompareValue(ValorDescontoPecaVenda, 0.005) != 0)
				{
					decimal ValorDifDescontos;
					// ValorDifDescontos is never negative; the direction is carried by the
					// operator spliced into the SQL text, which uses the same comparison.
					if (ValorDescontoPecaVenda > ValorDescontoPeca)
						ValorDifDescontos = Math.Round(ValorDescontoPecaVenda - ValorDescontoPeca, 2);
					else
						ValorDifDescontos = Math.Round(ValorDescontoPeca - ValorDescontoPecaVenda, 2);



					if (ProcessaSolicitados)
					{
						sqlUpdate = @"UPDATE OFI_PECA_SOLICITADA set VAL_DESCONTO = VAL_DESCONTO " +
									        (ValorDescontoPecaVenda > ValorDescontoPeca ? "-" : "+") +
									 @" :VlrDesconto
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato
                                    and NRO_SOLICITACAO = :NroSolicitacao
                                    and NRO_LANCAMENTO = :NroLancamento ";

						DbContext.Execute(sqlUpdate,
										  new
										  {
											  VlrDesconto = ValorDifDescontos,
											  Empresa,
											  Revenda,
											  Contato,
											  NroSolicitacao = NroSolicitacaoMaiorPeca,
											  NroLancamento = NroLancamentoTopPecas
										  },
										  DbTransaction);
					}
					else
					{
						sqlUpdate = @"UPDATE OFI_PECA_OS set VAL_DESCONTO = VAL_DESCONTO " +
									  (ValorDescontoPecaVenda > ValorDescontoPeca ? "-" : "+") +
								@" :VlrDesconto
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and NRO_OS = :NroOs
                                    and NRO_LANCAMENTO = :NroLancamento ";

						DbContext.Execute(sqlUpdate,
										  new
										  {
											  VlrDesconto = ValorDifDescontos,
											  Empresa,
											  Revenda,
											  NroOs,
											  NroLancamento = NroLancamentoTopPecas
										  },
										  DbTransaction);
					}
					// The budget row is found by NroSolicitacaoMaiorPeca and
					// NroLancamentoSolMaiorPeca, which is 0 when the largest launch had no
					// NroLancamentoSol.
					if (AtualizarOrcadas)
					{
						sqlUpdate = @"UPDATE OFI_PECA_ORCAMENTO SET VAL_DESCONTO = VAL_DESCONTO " +
									(ValorDescontoPecaVenda > ValorDescontoPeca ? " - " : " + ") +
							@" :VlrDesconto
						          WHERE EMPRESA = :Empresa
					                AND REVENDA = :Revenda
					                AND CONTATO = :Contato
					                AND NRO_SOLICITACAO = :NroSolicitacao
					                AND NRO_LANCAMENTO = :NroLancamentoSol ";

						DbContext.Execute(sqlUpdate,
										  new
										  {
											  VlrDesconto = ValorDifDescontos,
											  Empresa,
											  Revenda,
											  Contato,
											  NroSolicitacao = NroSolicitacaoMaiorPeca,
											  NroLancamentoSol = NroLancamentoSolMaiorPeca
										  },
										  DbTransaction);
					}
				}
			}
		}
		#endregion

		#region METODO PRIVADO VALIDA ICMS COMO DESC E ALQ ICMS COMO DESC
		/// <summary>
		/// Runs only when PvValICMSComoDesconto is positive. It reads MOTIVO_DESONERACAO from
		/// FAT_DADO_ADICIONAL for this Contato, with ORIGEM matched against TipoServicoOsString,
		/// and throws BeltaroException when the value is 0 or negative.
		/// </summary>
		private void ValidaMotivoICMSDesonerado()
		{
			if (PvValICMSComoDesconto > 0)
			{
				var sqlSelect = @" select MOTIVO_DESONERACAO
                                  from FAT_DADO_ADICIONAL
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and CONTATO = :Contato
                                   and ORIGEM in ( :TipoServicoOs )";
				var MotivoDesoneracao = DbContext.ObterScalar<int>(sqlCommand: sqlSelect,
																   parameters: new
																   {
																	   Empresa,
																	   Revenda,
																	   Contato,
																	   TipoServicoOs = TipoServicoOsString
																   },
																   transaction: DbTransaction);
				if (MotivoDesoneracao <= 0)
				{
					throw new BeltaroException("É preciso informar o motivo da desoneração do ICMS / ICMS como desconto.");
				}
				if (Parametros.Revenda.IcmsdesoneradoNovaformula.GetValueOrDefault(' ') == 'S')
				{
					// With IcmsdesoneradoNovaformula set to 'S' and a non-blank
					// ComoCalcularIcmsComoDesc, the motive is cast to MotivoDesoneracaoEnum and
					// passed to VerificaMotivoDesoneracaoPorCST. It is checked there together with
					// the CSTs that a new AtendimentoBalcaoModulo returns for the same keys,
					// without DbTransaction.
					if (Parametros.Revenda.ComoCalcularIcmsComoDesc.GetValueOrDefault(' ') != ' ')
					{
						//GAP 74153 e 74154
						//Verifica se o Motivo da Desoneração do ICMS é compatível com a CST da peça
						FuncoesGerais.VerificaMotivoDesoneracaoPorCST(new AtendimentoBalcaoModulo().BuscaCSTReferenciaCruzada(Empresa, Revenda, Contato),
																					(MotivoDesoneracaoEnum)MotivoDesoneracao);
					}
				}
			}
		}
		#endregion ValidaMotivoICMSDesonerado
	}
}
