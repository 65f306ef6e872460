/*
 * Computes the interstate ICMS split and poverty-fund amounts for one sale and returns them
 * through ref parameters; it also checks whether a postal code belongs to a state.
 * VeSeCalcICMSOperInter reads the revenda's default calculation form and resolves the destination
 * UF from client, contact and delivery data. The destination state's own form may then replace the
 * default, and the method decides whether the sale qualifies. For a qualifying sale it looks up
 * rates by CFOP and UF and runs one of seven formulas selected by a single letter.
 * CalculoParaEnderecoEntrega chains ConfereCodEntrega and ConfereEnderecoEntrega to swap in a
 * delivery place's UF, and every query runs through DbContext.Obter inside the optional caller
 * transaction.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;

namespace MelveLin.Geral
{
	public partial class FuncoesGerais : BaseModulo
	{
		#region ICMS OPERACAO INTERESTADUAL
		/// <summary>
		/// Consulta se o cliente é contribuinte do ICMS
		/// </summary>
		public void VeSeCalcICMSOperInter(string cliente, string codCFOP, string origem, long? contato, double valorLiq, double valIPI, int empresa, int revenda, ref string ufCliente, ref bool calcICMSOperInter, ref double parilhaICMSInter, ref double aliqICMSUFDest, ref double aliqICMSUfEnvolREF, ref double aliqICMSCombPobre, ref double valICMSPartiUFRem, ref double valICMSPartUFDest, ref double valICMSCombPobreza, ref double vbUFDest, ref double bcfCP, ref double pctFcpDiferido, ref double valFcpDiferido, ref double valFcpEfetivo, int? anoDevolucao = null, IDbTransaction dbTransaction = null)
		{
			// If the first query throws, dadosParams keeps this fresh instance, and the later RJ
			// test reads its Uf.
			var dadosParams = new RetornaGerRevenda();
			var formaCalcImpostosNT2015_03 = "";
			double pctBase = 0;
			double vbUFOrigem = 0; //ICMS valBc tem agregado
			double baseSemICMSOrigem = 0; //Base sem ICMS de origem
			double vbEnvolvORD4 = 0; //VBC ENVOLVIDAS ORD-4
			double vbOrigemDifValSt = 0;
			double valorEfetivo = 0;
			double valorEfetivoBCST = 0;
			double vbUFOrigemST = 0;
			double valICMSUFDestino = 0;
			double valICMSUFOrigem = 0;

			// Only these outputs, plus vbUFDest and valICMSPartiUFRem, are reset on entry.
			// valICMSCombPobreza, valICMSPartUFDest, valFcpDiferido and valFcpEfetivo keep the
			// caller's values until the qualifying block writes them, and bcfCP is read as an
			// input.
			calcICMSOperInter = false;
			parilhaICMSInter = 0;
			aliqICMSUFDest = 0;
			aliqICMSUfEnvolREF = 0;
			aliqICMSCombPobre = 0;

			pctFcpDiferido = 0;

			vbUFDest = 0;
			valICMSPartiUFRem = 0;

			// Any exception while reading the revenda settings falls back to form F, so the
			// calculation goes on instead of aborting.
			try
			{
				var paramsRevenda = new
				{
					empresa = empresa,
					revenda = revenda,
				};

				var query = $@" SELECT FORMA_CALC_IMPOSTOS_NT2015_03 FormaCalcImpostosNT2015, 
                                           USAR_PER_ACRESCIMO_PARTILHA UsaPerAcrescimoPartilha,
                                           UF Uf
                                      from GER_REVENDA
                                     where EMPRESA = :empresa
                                       and REVENDA = :revenda";
				dadosParams = DbContext.Obter<RetornaGerRevenda>(query, paramsRevenda, dbTransaction);

				formaCalcImpostosNT2015_03 = dadosParams.FormaCalcImpostosNT2015.ToString();
				var useAcrescimoPartilha = dadosParams.UsaPerAcrescimoPartilha.ToString();
			}
			catch
			{
				formaCalcImpostosNT2015_03 = "F";
			}

			// A blank form from the revenda row also becomes F, so a form is always set before the
			// destination state is consulted.
			if (string.IsNullOrEmpty(formaCalcImpostosNT2015_03))
			{
				formaCalcImpostosNT2015_03 = "F";
			}

			// Client, revenda and contact data come back in one row. The additional-data values
			// for this contact and origin take precedence, through coalesce, over the category's
			// consumer flag and over the contact form's presence indicator. UfEntregaContato is
			// the UF of the delivery client referenced by that additional data.
			var sql = @"SELECT FC.UF_ENTREGA UfEntrega,
                                         FC.UF_COBRANCA UfCobranca,
                                         FC.ENDERECO_MALA EnderecoMala,
                                         GR.UF Uf,
                                         FPJ.INSCRICAO_ESTADUAL Inscricao, 
                                         GR.PCT_PARTILHA_ICMS_INTER PctPartilhaICMSInter,
                                         FCC.CONSUMIDOR_FINAL ConsumidorFinal,
                                         coalesce((select FDA.CONSUMIDOR_FINAL 
                                                     from FAT_DADO_ADICIONAL FDA
                                                    where FDA.EMPRESA = :empresa
                                                      and FDA.REVENDA = :revenda
                                                      and FDA.CONTATO = :contato
                                                      and FDA.ORIGEM = :origem ),
                                         FCC.CONSUMIDOR_FINAL) ConsumidorFinalFDA,
                                         coalesce((select FDA.INDICADOR_PRESENCA
                                                     from FAT_DADO_ADICIONAL FDA 
                                                    where FDA.EMPRESA = :empresa
                                                      and FDA.REVENDA = :revenda
                                                      and FDA.CONTATO = :contato
                                                      and FDA.ORIGEM = :origem ),
                                                  (select CFC.INDICADOR_PRESENCA
                                                     from CAC_CONTATO CAC
                                                    inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CAC.EMPRESA
                                                                                     and CFC.FORMA_CONTATO = CAC.FORMA_CONTATO)
                                                    Where CAC.EMPRESA = :empresa
                                                      and CAC.REVENDA = :revenda
                                                      and CAC.CONTATO = :contato )) IndicadorPresenca, 
                                         FCCON.UF_ENTREGA AS UfEntregaContato
                                         from GER_REVENDA GR,
                                              FAT_CLIENTE FC left outer join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE )
                                                             left outer join FAT_CATEGORIA_CLIENTE FCC on ( FCC.CATEGORIA = FC.CATEGORIA ) 
                                                             left outer join FAT_DADO_ADICIONAL FDA on ( FDA.CONTATO = :contato
                                                                                                     and FDA.EMPRESA = :empresa
                                                                                                     and FDA.REVENDA = :revenda ) 
                                                             left outer join FAT_CLIENTE FCCON on (FCCON.CLIENTE = FDA.COD_LOCAL_ENTREGA )
                                        where FC.CLIENTE = :cliente
                                          and GR.EMPRESA = :empresa
                                          and GR.REVENDA = :revenda";
			var paramsContato = new { empresa, revenda, contato, origem, cliente };

			var retHeader = DbContext.Obter<RetornaDadosCli>(sql, paramsContato, dbTransaction);

			string ufDestinatario = "";
			// When no row comes back, nothing is calculated and ufCliente is left as the caller
			// passed it.
			if (retHeader != null)
			{
				// The delivery client's UF is used when it is set, differs from the revenda's UF
				// and the presence indicator is not "1". Otherwise EnderecoMala chooses: 1 gives
				// the delivery UF, 2 the billing UF, and any other value the revenda's UF, because
				// the query maps GR.UF to Uf.
				if (retHeader.UfEntregaContato != retHeader.Uf && retHeader.IndicadorPresenca != "1" && !string.IsNullOrEmpty(retHeader.UfEntregaContato))
				{
					ufDestinatario = retHeader.UfEntregaContato;
				}
				else
				{
					switch (retHeader.EnderecoMala)
					{
						case 1:
							{
								ufDestinatario = retHeader.UfEntrega;
								break;
							}
						case 2:
							{
								ufDestinatario = retHeader.UfCobranca;
								break;
							}
						default:
							{
								ufDestinatario = retHeader.Uf;
								break;
							}
					}
				}

				// If the chosen address has no UF, the revenda's UF is used.
				if (string.IsNullOrEmpty(ufDestinatario))
				{
					ufDestinatario = retHeader.Uf;
				}

				string primaryQueryFormCalcImp = $@" SELECT FORMA_CALC_IMPOSTOS_NT2015_03
                                         from GER_ESTADO
                                        where UF = :ufDestinatario";
				var paramsFormCalcImp = new { ufDestinatario };
				// A non-blank form configured in GER_ESTADO for the destination UF replaces the
				// revenda's form.
				var dadosFormCalcImp = DbContext.Obter<string>(primaryQueryFormCalcImp, paramsFormCalcImp, dbTransaction);

				if (!string.IsNullOrEmpty(dadosFormCalcImp?.Trim()))
				{
					formaCalcImpostosNT2015_03 = dadosFormCalcImp;
				}

				if (string.IsNullOrEmpty(formaCalcImpostosNT2015_03))
				{
					formaCalcImpostosNT2015_03 = "F";
				}

				//DIFAL Integral
				var percentintegral = retHeader.PctPartilhaICMSInter;
				// percentintegral starts at the revenda's configured share. A return year of 2016,
				// 2017 or 2018 gives 40, 60 or 80, and any later year gives 100; for example 2020
				// fails the first three tests and meets >= 2018. A null or earlier year keeps the
				// configured share.
				if (anoDevolucao == 2016)
				{
					percentintegral = 40;
				}
				else if (anoDevolucao == 2017)
				{
					percentintegral = 60;
				}
				else if (anoDevolucao == 2018)
				{
					percentintegral = 80;
				}
				else if (anoDevolucao >= 2018)
				{
					percentintegral = 100;
				}

				// Because && binds tighter than ||, three alternatives qualify. The first is a
				// client with no IE or "ISENTO", or a consumer flag of 83, under any form except S
				// and P. The second is a destination UF and revenda UF that are both RJ. The third
				// is no IE with flag 83 and presence other than "1", under form S or P. Any other
				// case skips all calculation.
				if ((retHeader.Inscricao == "ISENTO" || string.IsNullOrWhiteSpace(retHeader.Inscricao)
					|| (int?)retHeader.ConsumidorFinalFDA == 83) && (formaCalcImpostosNT2015_03 != "S" && formaCalcImpostosNT2015_03 != "P")
					|| (ufDestinatario == dadosParams.Uf && dadosParams.Uf == "RJ")
					|| (retHeader.Inscricao == "ISENTO" || string.IsNullOrWhiteSpace(retHeader.Inscricao)) && (int?)retHeader.ConsumidorFinalFDA == 83 && retHeader.IndicadorPresenca != "1" && (formaCalcImpostosNT2015_03 == "S" || formaCalcImpostosNT2015_03 == "P"))
				{
					calcICMSOperInter = true;
					parilhaICMSInter = percentintegral;
					// A qualifying delivery place replaces the destination UF after the checks
					// above. The rates below and the returned ufCliente then follow that UF, even
					// when UfClienteEntrega is blank.
					var dadosCalFatCliEntrega = CalculoParaEnderecoEntrega(contato, origem, empresa, revenda, dbTransaction);
					if (dadosCalFatCliEntrega != null)
					{
						ufDestinatario = dadosCalFatCliEntrega.UfClienteEntrega;
					}

					//consultar aliquotas do estado 
					var queryUF = @"SELECT FCU.ALIQ_ICMS_UF_DESTINO aliqICMSUfDestino,
                                            FCU.ALIQ_ICMS_UF_ENVOLVI aliqICMSUfEnvolvi,
                                            FCU.ALIQ_ICMS_COMB_POBRE aliqICMSCombPobre,
                                            FCO.ALIQ_DIFERIMENTO_ICMS aliqDiferimentoICMS,
                                            FCU.PCT_BASE pctBase
                                       from FAT_CFOP_UF FCU 
                                       join FAT_CODFISCAL_OPERACAO FCO on (FCO.EMPRESA = FCU.EMPRESA 
                                                                           AND FCO.REVENDA = FCU.REVENDA
                                                                           AND FCO.CODFISCAL_OPERACAO = FCU.CODFISCAL_OPERACAO )
                                      where FCU.EMPRESA = :empresa
                                        and FCU.REVENDA = :revenda
                                        and FCU.CODFISCAL_OPERACAO = :codCFOP
                                        and FCU.UF = :ufDestinatario";
					// The rates come from the CFOP-per-UF row. Without a row, all rates and
					// pctBase stay 0, so every formula yields zero tax and the zeroing branch at
					// the end runs.
					var paramsCFOP = new { empresa, revenda, codCFOP, ufDestinatario };
					var retornaFcOP = DbContext.Obter<RetornaFcOP>(queryUF, paramsCFOP, dbTransaction);

					if (retornaFcOP != null)
					{
						aliqICMSUFDest = retornaFcOP.aliqICMSUfDestino;
						aliqICMSUfEnvolREF = retornaFcOP.aliqICMSUfEnvolvi;
						aliqICMSCombPobre = retornaFcOP.aliqICMSCombPobre;
						// The deferral percentage is taken only when the poverty-fund rate is
						// positive; otherwise pctFcpDiferido stays at the 0 set on entry.
						if (aliqICMSCombPobre > 0)
						{
							pctFcpDiferido = retornaFcOP.aliqDiferimentoICMS;
						}
						pctBase = retornaFcOP.pctBase;
					}

					// Form D grosses up a separate base by each rate. Example: net 1000, IPI 0, no
					// pctBase, destination rate 18 and origin rate 12. The destination base is
					// 1000/0.82 ≈ 1219.51 with ICMS ≈ 219.51, and the origin base is 1000/0.88 ≈
					// 1136.36 with ICMS ≈ 136.36, so the difference below is ≈ 83.15.
					if (formaCalcImpostosNT2015_03 == "D")
					{
						baseSemICMSOrigem = valorLiq + valIPI;

						// A positive pctBase shrinks the base before the gross-up; for example 60
						// turns 1000 into 600. The same step appears in every form.
						if (pctBase > 0)
						{
							baseSemICMSOrigem = (baseSemICMSOrigem * (pctBase / 100)).RoundToCNP(-2);
						}
						baseSemICMSOrigem = (baseSemICMSOrigem / (1 - aliqICMSUFDest / 100)).RoundToCNP(-2);
						vbUFDest = baseSemICMSOrigem;

						if (aliqICMSUFDest > 0)
						{
							valICMSUFDestino = (baseSemICMSOrigem * (aliqICMSUFDest / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFDestino = 0;
						}

						vbUFOrigem = valorLiq + valIPI;
						if (pctBase > 0)
						{
							vbUFOrigem = (vbUFOrigem * (pctBase / 100)).RoundToCNP(-2);
						}
						vbUFOrigem = (vbUFOrigem / (1 - aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);
						if (aliqICMSUfEnvolREF > 0)
						{
							valICMSUFOrigem = (vbUFOrigem * (aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFOrigem = 0;
						}

						// A positive bcfCP from the caller is kept as the poverty-fund base;
						// otherwise it takes this branch's base. A zero fund rate clears both the
						// base and the fund value. Every form repeats this pattern.
						if (bcfCP <= 0)
						{
							bcfCP = baseSemICMSOrigem;
						}
						if (aliqICMSCombPobre > 0)
						{
							valICMSCombPobreza = (bcfCP * (aliqICMSCombPobre / 100)).RoundToCNP(-2);
						}
						else
						{
							bcfCP = 0;
							valICMSCombPobreza = 0;
						}
					}
					else if (formaCalcImpostosNT2015_03 == "U")
					{
						//Base interestadual('BI') e ICMS Origem
						vbUFOrigem = valorLiq + valIPI;

						if (pctBase > 0)
						{
							vbUFOrigem = (vbUFOrigem * (pctBase / 100)).RoundToCNP(-2);
						}
						// Form U grosses up a single base by the destination rate only and applies
						// both rates to it. With the same numbers, 1000 becomes ≈ 1219.51,
						// destination ICMS ≈ 219.51 and origin ICMS ≈ 146.34, a difference of ≈
						// 73.17.
						vbUFOrigem = (vbUFOrigem / (1 - aliqICMSUFDest / 100)).RoundToCNP(-2);
						vbUFDest = vbUFOrigem;

						if (aliqICMSUFDest > 0)
						{
							valICMSUFDestino = (vbUFOrigem * (aliqICMSUFDest / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFDestino = 0;
						}

						if (aliqICMSUfEnvolREF > 0)
						{
							valICMSUFOrigem = (vbUFOrigem * (aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFOrigem = 0;
						}

						if (bcfCP <= 0)
						{
							bcfCP = vbUFOrigem;
						}
						if (aliqICMSCombPobre > 0)
						{
							valICMSCombPobreza = (bcfCP * (aliqICMSCombPobre / 100)).RoundToCNP(-2);
						}
						else
						{
							bcfCP = 0;
							valICMSCombPobreza = 0;
						}
					}
					else if (formaCalcImpostosNT2015_03 == "F")
					{
						// Form F has no gross-up, and both rates apply to the net value. 1000 at
						// 18% and 12% gives 180 and 120, a difference of 60.
						vbUFDest = valorLiq + valIPI;
						if (pctBase > 0)
						{
							vbUFDest = (vbUFDest * (pctBase / 100)).RoundToCNP(-2);
						}

						if (aliqICMSUFDest > 0)
						{
							valICMSUFDestino = (vbUFDest * (aliqICMSUFDest / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFDestino = 0;
						}

						if (aliqICMSUfEnvolREF > 0)
						{
							valICMSUFOrigem = (vbUFDest * (aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFOrigem = 0;
						}

						if (bcfCP <= 0)
						{
							bcfCP = vbUFDest;
						}
						if (aliqICMSCombPobre > 0)
						{
							valICMSCombPobreza = (bcfCP * (aliqICMSCombPobre / 100)).RoundToCNP(-2);
						}
						else
						{
							bcfCP = 0;
							valICMSCombPobreza = 0;
						}
					}
					else if (formaCalcImpostosNT2015_03 == "S")
					{
						// Form S computes origin ICMS first because the destination value is
						// stored net of it. With 1000, 18% and 12%, that is 180 - 120 = 60.
						vbUFOrigem = valorLiq + valIPI;
						if (pctBase > 0)
						{
							vbUFOrigem = (vbUFOrigem * (pctBase / 100)).RoundToCNP(-2);
						}

						if (aliqICMSUfEnvolREF > 0)
						{
							valICMSUFOrigem = (vbUFOrigem * (aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFOrigem = 0;
						}

						vbUFDest = valorLiq + valIPI;
						if (pctBase > 0)
						{
							vbUFDest = (vbUFDest * (pctBase / 100)).RoundToCNP(-2);
						}
						if (aliqICMSUFDest > 0)
						{
							valICMSUFDestino = (vbUFDest * (aliqICMSUFDest / 100)).RoundToCNP(-2);
							valICMSUFDestino -= valICMSUFOrigem;
						}
						else
						{
							valICMSUFDestino = 0;
						}

						if (bcfCP <= 0)
						{
							bcfCP = vbUFDest;
						}
						if (aliqICMSCombPobre > 0)
						{
							valICMSCombPobreza = (bcfCP * (aliqICMSCombPobre / 100)).RoundToCNP(-2);
						}
						else
						{
							bcfCP = 0;
							valICMSCombPobreza = 0;
						}

						// Form S sets the difference here because the common difference step below
						// excludes S.
						vbOrigemDifValSt = valICMSUFDestino;
					}
					else if (formaCalcImpostosNT2015_03 == "M")
					{
						//Base interestadual('BI') e ICMS Origem
						baseSemICMSOrigem = valorLiq + valIPI;

						if (pctBase > 0)
						{
							baseSemICMSOrigem = (baseSemICMSOrigem * (pctBase / 100)).RoundToCNP(-2);
						}

						if (aliqICMSUFDest > 0)
						{
							// Form M grosses up by the destination and poverty-fund rates
							// combined. With 18 and 2, 1000/0.80 = 1250; the destination value
							// 1250 × 0.20 = 250 includes the fund, and origin ICMS is 1250 × 0.12
							// = 150. A zero destination rate makes every base in this form 0.
							valorEfetivo = (baseSemICMSOrigem / (1 - ((aliqICMSUFDest + aliqICMSCombPobre) / 100))).RoundToCNP(-2);
						}
						else
						{
							valorEfetivo = 0;
						}

						baseSemICMSOrigem = valorEfetivo;
						if (aliqICMSUFDest > 0)
						{
							//calcica Despesas acessórias
							valorEfetivoBCST = (valorEfetivo * ((aliqICMSUFDest + aliqICMSCombPobre) / 100)).RoundToCNP(-2);
						}
						else
						{
							valorEfetivoBCST = 0;
						}

						if (aliqICMSUfEnvolREF > 0)
						{
							vbUFOrigemST = (baseSemICMSOrigem * (aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);
						}
						else
						{
							vbUFOrigemST = 0;
						}

						valICMSUFDestino = valorEfetivoBCST;
						valICMSUFOrigem = vbUFOrigemST;

						//'Valor base de calculo da Operacao nesta unidade da Federacao Agregado com o ICMs envolvido na operacao na UF Origem' 
						vbUFDest = valorEfetivo;

						if (bcfCP <= 0)
						{
							bcfCP = baseSemICMSOrigem;
						}
						if (aliqICMSCombPobre > 0)
						{
							valICMSCombPobreza = (bcfCP * (aliqICMSCombPobre / 100)).RoundToCNP(-2);
						}
						else
						{
							bcfCP = 0;
							valICMSCombPobreza = 0;
						}
					}
					else if (formaCalcImpostosNT2015_03 == "B")
					{
						//Base interestadual('BI') e ICMS Origem
						baseSemICMSOrigem = valorLiq + valIPI;

						if (pctBase > 0)
						{
							baseSemICMSOrigem = (baseSemICMSOrigem * (pctBase / 100)).RoundToCNP(-2);
						}

						// Form B takes the destination value from the rate difference on the
						// grossed-up base, for example 1219.51 × 0.06 ≈ 73.17. valICMSUFOrigem is
						// not set in this branch and stays 0.
						baseSemICMSOrigem = (baseSemICMSOrigem / (1 - aliqICMSUFDest / 100)).RoundToCNP(-2);
						vbUFDest = baseSemICMSOrigem;

						if (aliqICMSUFDest > 0)
						{
							valICMSUFDestino = (baseSemICMSOrigem * ((aliqICMSUFDest - aliqICMSUfEnvolREF) / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFDestino = 0;
						}

						if (bcfCP <= 0)
						{
							bcfCP = baseSemICMSOrigem;
						}
						if (aliqICMSCombPobre > 0)
						{
							valICMSCombPobreza = (bcfCP * (aliqICMSCombPobre / 100)).RoundToCNP(-2);
						}
						else
						{
							bcfCP = 0;
							valICMSCombPobreza = 0;
						}
					}
					else if (formaCalcImpostosNT2015_03 == "N")
					{
						//Base interestadual('BI') e ICMS Origem
						vbEnvolvORD4 = valorLiq + valIPI;

						if (pctBase > 0)
						{
							vbEnvolvORD4 = (vbEnvolvORD4 * (pctBase / 100)).RoundToCNP(-2);
						}

						if (aliqICMSUfEnvolREF > 0)
						{
							valICMSUFOrigem = (vbEnvolvORD4 * (aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);
						}
						else
						{
							valICMSUFOrigem = 0;
						}

						// Form N computes origin ICMS on the net value (1000 × 12% = 120) and
						// strips it from the base, leaving 880. It then grosses that up by the
						// destination rate: 880/0.82 ≈ 1073.17, with destination ICMS ≈ 193.17.
						vbEnvolvORD4 = (vbEnvolvORD4 * (1 - aliqICMSUfEnvolREF / 100)).RoundToCNP(-2);

						if (aliqICMSUFDest > 0)
						{
							vbEnvolvORD4 = (vbEnvolvORD4 / (1 - aliqICMSUFDest / 100)).RoundToCNP(-2);
						}

						if (bcfCP <= 0)
						{
							bcfCP = vbEnvolvORD4;
						}

						if (aliqICMSUFDest > 0)
						{
							valICMSUFDestino = (vbEnvolvORD4 * (aliqICMSUFDest / 100)).RoundToCNP(-2);

							if (bcfCP <= 0)
							{
								bcfCP = valICMSUFOrigem;
							}
						}
						else
						{
							valICMSUFDestino = 0;
							if (bcfCP <= 0)
							{
								bcfCP = valICMSUFOrigem;
							}
						}

						if (aliqICMSCombPobre > 0)
						{
							valICMSCombPobreza = (bcfCP * (aliqICMSCombPobre / 100)).RoundToCNP(-2);
						}
						else
						{
							bcfCP = 0;
							valICMSCombPobreza = 0;
						}
					}

					// The deferred part of the fund is a share of the fund value; a fund of 25
					// with 50% deferral gives 12.50. Otherwise valFcpDiferido keeps its incoming
					// value, and the effective amount on the next line subtracts whatever it
					// holds.
					if (pctFcpDiferido > 0 && valICMSCombPobreza > 0)
					{
						valFcpDiferido = (valICMSCombPobreza * (pctFcpDiferido / 100)).RoundToCNP(-2);
					}

					valFcpEfetivo = valICMSCombPobreza - valFcpDiferido;


					// For every form but S, the difference is the absolute gap between destination
					// and origin ICMS. It is taken only when both are positive; otherwise
					// vbOrigemDifValSt stays 0.
					if (valICMSUFDestino > 0 && formaCalcImpostosNT2015_03 != "S" && valICMSUFOrigem > 0)
					{
						vbOrigemDifValSt = Math.Abs(valICMSUFDestino - valICMSUFOrigem);
					}

					//caso for a UF de combate a pobreza tem que aplicar o diferimento
					if (formaCalcImpostosNT2015_03 == "M")
					{
						// In form M the destination value already contains the fund, so the fund
						// is removed. In the example, 250 - 150 = 100, and 100 - 25 = 75.
						if (valICMSCombPobreza > 0 && vbOrigemDifValSt > 0)
						{
							vbOrigemDifValSt = (vbOrigemDifValSt - valICMSCombPobreza);
						}
					}

					//valor ICMS UF DESTINO
					if (valICMSUFDestino > 0)
					{
						// percentintegral percent of the difference goes to the destination and
						// the rest to the sender. For example, 83.15 at 80 gives ≈ 66.52 and ≈
						// 16.63.
						valICMSPartUFDest = ((vbOrigemDifValSt) * (percentintegral / 100)).RoundToCNP(-2);
						valICMSPartiUFRem = vbOrigemDifValSt - valICMSPartUFDest;
					}
					else
					{
						// When no destination ICMS arises, the base and both shares are zeroed.
						// This includes a form letter that matched no branch above.
						vbUFDest = 0;
						valICMSPartiUFRem = 0;
						valICMSPartUFDest = 0; //valor ICMS UF DESTINO
						percentintegral = 0;
					}
				}

				// The reported UF is the final destination, so it reflects any delivery-place
				// replacement.
				ufCliente = ufDestinatario;
			}
		}

		/// <summary>
		/// Returns the delivery place's data only when the contact has a delivery code and that
		/// place has consumer flag "S", a blank or "ISENTO" IE, and presence other than "1".
		/// Otherwise it returns null, and the caller keeps its UF.
		/// </summary>
		private RetornaDadosCli CalculoParaEnderecoEntrega(long? contato, string origem, int empresa, int revenda, IDbTransaction dbTransaction = null)
		{
			var queryConfereEnderecoEntrega = ConfereCodEntrega(contato, dbTransaction);
			if (queryConfereEnderecoEntrega != null)
			{
				if (queryConfereEnderecoEntrega.CodLocalEntrega != null)
				{
					var queryConsFatDadoAdicional = ConfereEnderecoEntrega((int)queryConfereEnderecoEntrega.CodLocalEntrega, origem, contato, empresa, revenda, dbTransaction);

					if (queryConsFatDadoAdicional.ConsumidorFinalEntrega == "S")
					{
						if (string.IsNullOrWhiteSpace(queryConsFatDadoAdicional.IeClienteEntrega) ||
							queryConsFatDadoAdicional.IeClienteEntrega == "ISENTO")
						{
							if (queryConsFatDadoAdicional.IndicadorPresenca != "1")
							{
								return queryConsFatDadoAdicional;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Looks up the delivery code by contact alone, with no empresa, revenda or origin filter.
		/// </summary>
		private RetornaFatCliente ConfereCodEntrega(long? contato, IDbTransaction dbTransaction = null)
		{
			var query = @"SELECT COD_LOCAL_ENTREGA CodLocalEntrega, 
                                  UF_ENTREGA UfEntrega
                             FROM FAT_DADO_ADICIONAL
                            WHERE CONTATO = :contato";
			var paramsContato = new { contato };
			var retorno = DbContext.Obter<RetornaFatCliente>(query, paramsContato, dbTransaction);

			return retorno;
		}

		/// <summary>
		/// Reads the IE and category from the client codLocalEntrega. The consumer flag, UF and
		/// presence come first from the contact's additional data for this origin. The flag falls
		/// back to the category and presence to the contact form, but UfClienteEntrega has no
		/// fallback.
		/// </summary>
		private RetornaDadosCli ConfereEnderecoEntrega(int codLocalEntrega, string origem, long? contato, int empresa, int revenda, IDbTransaction dbTransaction = null)
		{
			var query = @"SELECT FPJ.INSCRICAO_ESTADUAL IeClienteEntrega,
                                        COALESCE(
                                            (SELECT FDA.CONSUMIDOR_FINAL 
                                               FROM FAT_DADO_ADICIONAL FDA 
                                              WHERE FDA.EMPRESA = :empresa
                                                AND FDA.REVENDA = :revenda
                                                AND FDA.CONTATO = :contato
                                                AND FDA.ORIGEM = :origem), 
                                        FCC.CONSUMIDOR_FINAL) ConsumidorFinalEntrega,
                                            (SELECT FDA.UF_ENTREGA 
                                               FROM FAT_DADO_ADICIONAL FDA 
                                              WHERE FDA.EMPRESA = :empresa
                                                AND FDA.REVENDA = :revenda
                                                AND FDA.CONTATO = :contato
                                                AND FDA.ORIGEM = :origem) UfClienteEntrega,
                                        COALESCE(
                                            (SELECT FDA.INDICADOR_PRESENCA 
                                               FROM FAT_DADO_ADICIONAL FDA 
                                              WHERE FDA.EMPRESA = :empresa
                                                AND FDA.REVENDA = :revenda
                                                AND FDA.CONTATO = :contato
                                                AND FDA.ORIGEM = :origem), 
                                            (SELECT CFC.INDICADOR_PRESENCA 
                                               FROM CAC_CONTATO CAC
                                              INNER JOIN CAC_FORMA_CONTATO CFC ON 
                                            (CFC.EMPRESA = CAC.EMPRESA AND CFC.FORMA_CONTATO = CAC.FORMA_CONTATO)
                                              WHERE CAC.EMPRESA = :empresa
                                                AND CAC.REVENDA = :revenda
                                                AND CAC.CONTATO = :contato)) IndicadorPresenca
                                   FROM GER_REVENDA GR
                                   INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = :codLocalEntrega
                                   LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = FC.CLIENTE
                                   LEFT OUTER JOIN FAT_CATEGORIA_CLIENTE FCC ON FCC.CATEGORIA = FC.CATEGORIA
                                   LEFT OUTER JOIN FAT_DADO_ADICIONAL FDA ON FDA.CONTATO = :contato 
                                                                  AND FDA.EMPRESA = :empresa 
                                                                  AND FDA.REVENDA = :revenda
                                   LEFT OUTER JOIN FAT_CLIENTE FCCON ON FCCON.CLIENTE = FDA.COD_LOCAL_ENTREGA
                                   WHERE GR.EMPRESA = :empresa
                                     AND GR.REVENDA = :revenda";

			var paramsConfereEnderecoEntrega = new
			{
				empresa,
				revenda,
				contato,
				origem,
				codLocalEntrega
			};

			var retorno = DbContext.Obter<RetornaDadosCli>(query, paramsConfereEnderecoEntrega, dbTransaction);

			return retorno;
		}
		#endregion

		#region CEP
		//Verifica se o cep pertence a UF, retorna true se pertencer, false se nao pertencer
		public bool ChecaCEP(int Cep, string UF)
		{
			try
			{
				bool CEPOK = false;
				//pega os 3 primeiros digitos do cep calcula o range, porque esses numeros habitualmente inidicam em que estado esta o cep
				int primeirosDigitosCep = StringExtensionMethods.ToInt(Cep.ToString().PadLeft(8, '0').Substring(0, 3));
				// The guard requires a positive prefix and a CEP above 1000000, so codes of six
				// digits or fewer fail for every UF, EX included. For example, 1310100 pads to
				// "01310100", giving prefix 13, which is inside SP's 10–199.
				if(primeirosDigitosCep > 0 && Cep > 1000000)
				{
					// The match is case-sensitive, so "sp" returns false. Any UF not listed
					// returns false, while "EX" accepts every CEP that passed the guard.
					switch(UF)
					{
						case "SP": if(primeirosDigitosCep >= 10 && primeirosDigitosCep <= 199) { CEPOK = true; } break;
						case "RJ": if(primeirosDigitosCep >= 200 && primeirosDigitosCep <= 289) { CEPOK = true; } break;
						case "ES": if(primeirosDigitosCep >= 290 && primeirosDigitosCep <= 299) { CEPOK = true; } break;
						case "MG": if(primeirosDigitosCep >= 300 && primeirosDigitosCep <= 399) { CEPOK = true; } break;
						case "BA": if(primeirosDigitosCep >= 400 && primeirosDigitosCep <= 489) { CEPOK = true; } break;
						case "SE": if(primeirosDigitosCep >= 490 && primeirosDigitosCep <= 499) { CEPOK = true; } break;
						case "PE": if(primeirosDigitosCep >= 500 && primeirosDigitosCep <= 569) { CEPOK = true; } break;
						case "AL": if(primeirosDigitosCep >= 570 && primeirosDigitosCep <= 579) { CEPOK = true; } break;
						case "PB": if(primeirosDigitosCep >= 580 && primeirosDigitosCep <= 589) { CEPOK = true; } break;
						case "RN": if(primeirosDigitosCep >= 590 && primeirosDigitosCep <= 599) { CEPOK = true; } break;
						case "CE": if(primeirosDigitosCep >= 600 && primeirosDigitosCep <= 639) { CEPOK = true; } break;
						case "PI": if(primeirosDigitosCep >= 640 && primeirosDigitosCep <= 649) { CEPOK = true; } break;
						case "MA": if(primeirosDigitosCep >= 650 && primeirosDigitosCep <= 659) { CEPOK = true; } break;
						case "PA": if(primeirosDigitosCep >= 660 && primeirosDigitosCep <= 688) { CEPOK = true; } break;
						case "AM": if((primeirosDigitosCep >= 690 && primeirosDigitosCep <= 692)
								|| (primeirosDigitosCep >= 694 && primeirosDigitosCep <= 698)) { CEPOK = true; } break;
						case "AP": if(primeirosDigitosCep == 689) { CEPOK = true; } break;
						case "RR": if(primeirosDigitosCep == 693) { CEPOK = true; } break;
						case "AC": if(primeirosDigitosCep == 699) { CEPOK = true; } break;
						case "DF": if((primeirosDigitosCep >= 700 && primeirosDigitosCep <= 727)
							|| (primeirosDigitosCep >= 730 && primeirosDigitosCep <= 736)) { CEPOK = true; } break;
						case "GO": if((primeirosDigitosCep >= 728 && primeirosDigitosCep <= 729)
							|| (primeirosDigitosCep >= 737 && primeirosDigitosCep <= 767)) { CEPOK = true; } break;
						case "TO": if(primeirosDigitosCep >= 770 && primeirosDigitosCep <= 779) { CEPOK = true; } break;
						case "MT": if(primeirosDigitosCep >= 780 && primeirosDigitosCep <= 788) { CEPOK = true; } break;
						case "MS": if(primeirosDigitosCep >= 790 && primeirosDigitosCep <= 799) { CEPOK = true; } break;
						case "RO": if(primeirosDigitosCep >= 768 && primeirosDigitosCep <= 769) { CEPOK = true; } break;
						case "PR": if(primeirosDigitosCep >= 800 && primeirosDigitosCep <= 879) { CEPOK = true; } break;
						case "SC": if(primeirosDigitosCep >= 880 && primeirosDigitosCep <= 899) { CEPOK = true; } break;
						case "RS": if(primeirosDigitosCep >= 900 && primeirosDigitosCep <= 999) { CEPOK = true; } break;
						case "EX": CEPOK = true; break;
						default: break;
					}
				}

				return CEPOK;
			}
			catch(Exception ex)
			{
				// Any error is rethrown as BeltaroException with the original message added.
				throw new BeltaroException("Falha ao verificar o CEP. " + ex.Message, null, null, "", null);
			}
		}
		#endregion
	}
}
