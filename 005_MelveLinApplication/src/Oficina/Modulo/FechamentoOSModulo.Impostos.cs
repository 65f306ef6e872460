/*
 * Supports closing a workshop service order (OS). It covers the brand-specific messages and
 * payment-condition checks for the free-description invoice sent to the front cash desk, the
 * auxiliary payment records for that invoice, and the tax arithmetic for withheld INSS, PIS/COFINS
 * ST, CSLL, ISS and IR. The tax methods share state through a DadosFechamentoOS passed by ref.
 * ConsultaImposto reloads the PCC totals from the OS rows, MontaTotaisPisCofins recalculates them
 * from stored bases and dealership rates, CalculaInssRetidoItem adds each item into running INSS
 * totals, and MontaIssRetido writes the ISS/IR discount line into the response. Database calls
 * pass an optional transaction through unchanged.
 */
using System;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
	public partial class FechamentoOSModulo : BaseModulo
	{
        #region [ MONTA NF DESC LIVRE DEVOLUCAO ]
        /// <summary>
        /// Always throws; the brand only selects the message. VW, RALRETOR/CHRY/JEEP and NISS each have
        /// their own text, and every other brand gets the recall message.
        /// </summary>
        private static void ValidacoesMarcaFormaPagtoFechamento(string marca, string devItemTerceiroCondicao)
        {
            if (CNPMarcas.VerificaMarca(marca, "VW"))
            { 
             throw new BeltaroException($"Não é possível realizar a emissão de NF Livre de Débito com a condição de pagamento selecionada. \nVerifique o cadastro da contição de pagamento [{devItemTerceiroCondicao}]!", statusCode: 412);
            }

            if (CNPMarcas.VerificaMarca(marca, "RALRETOR") || CNPMarcas.VerificaMarca(marca, "CHRY") || CNPMarcas.VerificaMarca(marca, "JEEP"))
            {
                throw new BeltaroException("Não é possível realizar a emissão de Devolução de Itens de Terceiros com a condição de pagamento selecionada.", statusCode: 412);
            }
            if (CNPMarcas.VerificaMarca(marca, "NISS"))
            {
                throw new BeltaroException("Não é possível realizar a emissão de Nota Fiscal de Remessa Garantia Drabetix de Itens de Terceiros com a condição de pagamento selecionada.", statusCode: 412);
            }
            throw new BeltaroException("Não é possível realizar a emissão de Nota Fiscai de Garantia Recall com a condição de pagamento selecionada.", statusCode: 412);
        }

        /// <summary>
        /// Marks the OS as free of debit only when both checks pass: the contact already has a
        /// front-cash invoice number, and the OS has at least one item. The update is stamped with
        /// the current server time.
        /// </summary>
        private void ValidacaoNumeroNotaFiscalFrenteCaixa(MontaNfDescLivreDevolucaoItensTerceirosOsRequest request, long contato, IDbTransaction transaction = null)
        {
            // The && short-circuits, so VerificaItens is queried only when the front-cash check
            // returns true.
            if (this.fatFrenteCaixaModulo.ExisteNumeroNotaFiscalFrenteCaixa(
                new ExisteNumeroNotaFiscalFrenteCaixaRequestModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = contato
                }, true, transaction) && this.ofiSolicitacaoModulo.VerificaItens(
                    request.Empresa,
                    request.Revenda,
                    request.NroOs,
                    transaction) > 0)
            {
                this.ofiOrdemServicoModulo.AtualizaLivreDebito(
                    request.Empresa,
                    request.Revenda,
                    request.NroOs,
                    request.Usuario,
                    request.TransacaoNf,
                    DateTime.Now,
                    transaction);
            }
        }

        /// <summary>
        /// Writes one OfiFormaPagamento record and one FatOperacaoCondicao record for each
        /// auxiliary payment form, all under the same Contador. An empty FormaPagtosAuxiliares list
        /// writes nothing.
        /// </summary>
        private void CriaRegistrosAuxiliares(RegistrosAuxiliaresAux request, IDbTransaction transaction = null)
        {
            var index = 0;
            // Each payment form's Condicao is converted to an int before use, so a value that is
            // not numeric fails or converts according to ToInt.
            foreach (var condicao in request.FormaPagtosAuxiliares.Select(item => item.Condicao.ToInt()))
            {
                // Every condition receives the full TotalNota and PerAmort rather than a share of
                // them. With two conditions and TotalNota 500, each record is written with 500.
                var percentual = request.PerAmort;
                var valor = request.TotalNota;

                this.ofiFormaPagamentoModulo
                    .CriaRegistroOfiFormaPagamento(new OfiFormaPagamentoModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Condicao = condicao,
                        Contato = request.Contato,
                        NroDias = request.NroDias.GetValueOrDefault(),
                        Contador = request.Contador,
                        Valor = valor,
                        Percentual = percentual,
                    }, transaction);

                // Uses the same condition and value as the payment record above, so the two tables
                // stay paired for each condition.
                this.fatOperacaoCondicaoModulo
                    .CriaRegistroFatOperacaoCondicao(new FatOperacaoCondicaoModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Operacao = request.Operacao,
                        Condicao = condicao,
                        Contador = request.Contador,
                        ValOperacaoCondicao = valor
                    }, transaction);
                index++;
            }
        }

        /// <summary>
        /// Returns true when any of the client-emission, billing-client, condition or transaction
        /// fields is missing, or when the OS service type is not G. Returns false only when all
        /// four are present and the type is G.
        /// </summary>
        private static bool ValidacoesPreviasMontaNfDescLivre(MontaNfDescLivreDevolucaoItensTerceirosOsRequest request, IDbTransaction transaction = null)
        {
            if (!request.DevItemTerceiroClienteEmissao.HasValue ||
                !request.DevItemTerceiroClienteFaturamento.HasValue ||
                string.IsNullOrEmpty(request.DevItemTerceiroCondicao) ||
                string.IsNullOrEmpty(request.DevItemTerceiroTransacao))
            {
                return true;
            }

            // SolicitaInfoPagto either returns true or throws, so this step only checks that
            // payment info exists for type G. It runs before the service-type test, so a missing
            // record throws even for an OS that is not type G.
            if (!SolicitaInfoPagto(
                request.Empresa,
                request.Revenda,
                request.NroOs,
                "G", transaction))
            {
                return true;
            }

            // Esta verificação só é válida para tipo de serviço = G
            if (request.TipoServicoOs != "G")
            {
                // A non-G OS with all fields present still returns true here.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the confirmation text by brand, in the same order as
        /// ValidacoesMarcaFormaPagtoFechamento: VW first, then RALRETOR/CHRY/JEEP, then NISS. Every
        /// other brand gets the recall text.
        /// </summary>
        private static string RetornaMensagemMontaNFDescLivreDevolucao(string marca)
        {
            if (CNPMarcas.VerificaMarca("VW", marca))
            {
                return "NF Descr. Livre de Débito enviada ao Frente de Caixa.";
            }
            if (CNPMarcas.VerificaMarca(marca, "RALRETOR") || CNPMarcas.VerificaMarca(marca, "CHRY") || CNPMarcas.VerificaMarca(marca, "JEEP"))
            {
                return "NF Descr. Livre de Devolução de Itens de Terceiros enviada ao Frente de Caixa.";
            }
            if (CNPMarcas.VerificaMarca(marca, "NISS"))
            {
                return "NF Descr. Livre de Remessa Garantia Drabetix de Itens de Terceiros enviada ao Frente de Caixa.";
            }
            return "NF Descr. Livre de Remessa Recall de Itens de Terceiros enviada ao Frente de Caixa.";
        }

        /// <summary>
        /// Creates its own OfiFormaPagamentoOsModulo, so the lookup uses the supplied transaction
        /// rather than a module field.
        /// </summary>
        private static bool SolicitaInfoPagto(int empresa, int revenda, int nroOs, string tipoServicoOs, IDbTransaction transaction = null)
        {
            var formaPagtoOs = new OfiFormaPagamentoOsModulo().ConsultaInfoPagamento(
                empresa,
                revenda,
                nroOs,
                tipoServicoOs,
                transaction);

            // A missing payment record stops the flow with status 412. There is no false return
            // path.
            if (formaPagtoOs == null)
            {
                throw new BeltaroException(string.Empty, statusCode: 412);
            }
            return true;
        }
        #endregion

        #region [ Alteração de cliente - Consumidor Final ]

        /// <summary>
        /// Delegates the consumer-final flag update to a new FatDadoAdicionalModulo for the contact
        /// and service type. It returns a fixed message once that call completes.
        /// </summary>
        public string SetaConsumidorFinal(SetaConsumidorFinalModel request, IDbTransaction transaction = null)
        {
            var fatDadoAdicionalModulo = new FatDadoAdicionalModulo();
            fatDadoAdicionalModulo.SetaConsumidorFinal(
                request.Empresa,
                request.Revenda,
                request.Contato,
                request.TipoServicoOs,
                request.ConsumidorFinal,
                transaction);

            return "Registro atualizado com sucessao!";
        }
        #endregion

		#region [ MelveLin - Alteração de Fechamento para Faturamento de OS Complementar ]
		/// <summary>
		/// Monta o Item Somatorio
		/// </summary>
		/// <param name="item"></param>
		/// <param name="a"></param>
		private void CalculaInssRetidoItem(ref FechamentoOSItem item, ref DadosFechamentoOS a)
		{
            // Null CalculaInssFm and ReterInss are treated as 'N'. The outside-dealership flag is
            // true only for the exact char 'S'.
            if (VerificaRetencaoInss(
                a.consultaClienteEmissaoNf.Fisjur,
				a.request.CalculaInssFm ?? 'N',
				a.reterInssServico.ToChar(),
				a.consultaClienteEmissaoNf.ReterInss ?? 'N',
				a.tributaPccServico,
                a.servicoFeitoForaRevenda == 'S'))
            {
                // Only a percentage strictly between 0 and 100 reduces the base. Zero, negative,
                // or 100 and above use the full base.
                if (a.pctBaseInssFm > 0 && a.pctBaseInssFm < 100)
				{
					// Example: baseInssAux 1000 and pctBaseInssFm 20 give a base of 200. With
					// PctInss 11, the retained value is 200 × 0.11 = 22.00.
					a.baseInss = (decimal)CNPUtils.RoundToCNP((double)(a.baseInssAux * (a.pctBaseInssFm / 100)), -2);
					a.baseInssfm += a.baseInss;
					item.ValINSSRetido = (decimal)CNPUtils.RoundToCNP((double)(a.baseInss * (decimal)(a.infoRevenda.PctInss.GetValueOrDefault() / 100)), -2);
				}
				else
				{
					// When the dealership has no PctInss, it becomes 0, so the retained value is 0
					// while the base is still added to the totals.
					a.baseInss = a.baseInssAux;
					a.baseInssfm += a.baseInss;
					item.ValINSSRetido = (decimal)CNPUtils.RoundToCNP((double)(a.baseInss * (decimal)(a.infoRevenda.PctInss.GetValueOrDefault() / 100)), -2);
				}

				// baseInssfm, totBaseInssRetido and totInssRetido are only ever added to here, so
				// they accumulate over every item processed with the same DadosFechamentoOS.
				item.BaseINSS = a.baseInss;
				a.totBaseInssRetido += item.BaseINSS.GetValueOrDefault();
				a.totInssRetido += item.ValINSSRetido;
			}
			else
			{
				// Items without retention have their base and value zeroed and leave the running
				// totals untouched.
				item.ValINSSRetido = 0;
				item.BaseINSS = 0;
			}
		}
        #endregion

        #region [ FechamentoOSPadrao ]

        /// <summary>
        /// Decides INSS retention by person type. A legal person ('J') with the service done
        /// outside the dealership retains only when PCC is taxed, and the other flags are ignored.
        /// Inside the dealership, calculaInssfm 'S' alone is enough, or both retention flags must
        /// be 'S'. Any other person type needs both retention flags 'S'.
        /// </summary>
        internal static bool VerificaRetencaoInss(char fisjur, char calculaInssfm, char reterInssServico, char reterINSS, char tributaPCC, bool servicoFeitoForaRevenda)
        {
            if (fisjur == 'J')
            {
                // Example: fisjur 'J', service outside, tributaPCC 'N' and calculaInssfm 'S' still
                // returns false, because this branch looks only at tributaPCC.
                if (servicoFeitoForaRevenda)
                {
                    if (tributaPCC == 'S')
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (calculaInssfm == 'S')
                    {
                        return true;
                    }
                    if (reterINSS == 'S' && reterInssServico == 'S')
                    {
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                // Example: fisjur 'F', reterINSS 'S' and reterInssServico 'N' returns false. Both
                // must be 'S'.
                if (reterINSS != 'S' || reterInssServico != 'S')
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Monta Totais de PIS/COFIS
        /// </summary>
        /// <param name="a"></param>
        private void MontaTotaisPisCofins(ref DadosFechamentoOS a)
        {
            // Both totals are reset first, so after this method they hold only what the branches
            // below add. When neither flag is 'S', they stay 0, and valPisSt, valCofinsSt and
            // valCsll keep their earlier values.
            a.totPccCsll = 0M;
            a.totPccPisCofinsSt = 0;

            // The three branches test the same condition. PIS and COFINS ST use
            // basePccPisCofinsSt, while CSLL uses basePccCsll. Example: base 1000 at rates of 0.65
            // and 3 gives 6.50 + 30.00 = 36.50 in totPccPisCofinsSt.
            if (a.incidePis == 'S' || a.servicoFeitoForaRevenda == 'S')
            {
                a.valPisSt = CalculoPisSt(a.basePccPisCofinsSt, ref a);
                a.totPccPisCofinsSt += a.valPisSt;
            }

            if (a.incidePis == 'S' || a.servicoFeitoForaRevenda == 'S')
            {
                a.valCofinsSt = CalculoCofinsSt(a.basePccPisCofinsSt, ref a);
                a.totPccPisCofinsSt += a.valCofinsSt;
            }

            if (a.incidePis == 'S' || a.servicoFeitoForaRevenda == 'S')
            {
                a.valCsll = CalculoCsll(a.basePccCsll, ref a);
                a.totPccCsll += a.valCsll;
            }
        }

        /// <summary>
        /// These three calculators multiply the value by the dealership's rate divided by 100, with
        /// a missing rate treated as 0, and round with RoundToCNP at -2.
        /// </summary>
        private decimal CalculoPisSt(decimal vlrServico, ref DadosFechamentoOS a)
        {
            return (decimal)CNPUtils.RoundToCNP((double)(vlrServico * (decimal)a.infoRevenda.PctPisSt.GetValueOrDefault() / 100), -2);
        }

        private decimal CalculoCofinsSt(decimal vlrServico, ref DadosFechamentoOS a)
        {
            return (decimal)CNPUtils.RoundToCNP((double)(vlrServico * (decimal)a.infoRevenda.PctCofinsSt.GetValueOrDefault() / 100), -2);
        }

        private decimal CalculoCsll(decimal vlrServico, ref DadosFechamentoOS a)
        {
            return (decimal)CNPUtils.RoundToCNP((double)(vlrServico * (decimal)a.infoRevenda.PctCsll.GetValueOrDefault() / 100), -2);
        }

        #endregion

        #region [ MelveLin - Alteração de Fechamento para Faturamento de OS Complementar ]

        /// <summary>
        /// Builds the combined discount line. Example: totIssRetido 50 and totalIr 15 give 65.00
        /// labelled ISS Retido/IR. ISS alone gets its own label. With neither value above 0,
        /// nothing in the response changes.
        /// </summary>
        private void MontaIssRetido(decimal totalIr, decimal totIssRetido, ref DadosFechamentoOS a)
        {
            if (totalIr > 0 && totIssRetido > 0)
            {
                a.valorIssRetido = (decimal)CNPUtils.RoundToCNP((double)(totIssRetido + totalIr), -2);
                a.response.Totais.ISSRetido = a.valorIssRetido;
                a.response.Totais.TextIssRetido = "ISS Retido/IR(-)";
                a.response.Totais.HintIssRetido = "Desconto Valor do ISSQN Retido - Imposto de Renda";
            }
            else if (totIssRetido > 0)
            {
                a.valorIssRetido = (decimal)CNPUtils.RoundToCNP((double)totIssRetido, -2);
                a.response.Totais.ISSRetido = a.valorIssRetido;
                a.response.Totais.TextIssRetido = "ISS Retido (-)";
                a.response.Totais.HintIssRetido = "Desconto Valor do ISSQN Retido";
            }
            else if (totalIr > 0)
            {
                // In the IR-only case, only the response total is written, and totalIr goes out
                // without the RoundToCNP step. a.valorIssRetido keeps whatever value it already
                // had.
                a.response.Totais.ISSRetido = totalIr;
                a.response.Totais.TextIssRetido = "I.R. (-)";
                a.response.Totais.HintIssRetido = "Desconto do Imposto de Renda";
            }
        }

        #endregion

        /// <summary>
        /// Método Consulta o Total de Imposto do Item
        /// </summary>
        /// <param name="nroOs"></param>
        /// <param name="tipoServicoOs"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        private decimal ConsultaImposto(int nroOs, char tipoServicoOs, ref DadosFechamentoOS a)
        {
            // The query binds Empresa, Revenda, NroOS and TipoServicoOS from a.request, not from
            // the nroOs and tipoServicoOs arguments.
            string strIntervalo = "";

            //IMPOSTOS DE PIS/COFINS  CASO SEJA SOLICITADO EDENTRE UMA LISTA DE SOLICITAÇÕES
            if (a.request.EncerrarOsPorSolicitacao == 'S' && !string.IsNullOrEmpty(a.request.ListSolicitacoesFechamento))
            {
                // The list is bound as the string array split from the request, so IN compares
                // each solicitation number cast to text against those entries, trimmed of spaces.
                strIntervalo = " AND CONCAT('',CAST(NRO_SOLICITACAO AS VARCHAR(5)),'') IN :ListSolicitacoesFechamento ";
            }

            // Each SELECT returns one aggregate row for the OS and its service type. ValorPccOs is
            // PIS ST + COFINS ST + CSLL, and TotalPisCofinsSt is PIS ST + COFINS ST. The
            // solicitation filter is appended to each half.
            var sql = "Select (sum(coalesce(VAL_BASE_PCC , 0))) BasePccCsll, \n" +
                               "                           (sum(coalesce(VAL_PIS_ST, 0))) +  \n" +
                               "                             (sum(coalesce(VAL_COFINS_ST, 0))) + \n" +
                               "                             (sum(coalesce(VAL_CSLL, 0))) ValorPccOs, \n" +
                               "                           (sum(coalesce(VAL_PIS_ST, 0))) + \n" +
                               "                             (sum(coalesce(VAL_COFINS_ST, 0))) TotalPisCofinsSt, \n" +
                               "                           (sum(coalesce(VAL_CSLL, 0))) TotalCsll, \n" +
                               "                           (sum(coalesce(VAL_PIS_ST, 0))) ValPisSt, \n" +
                               "                           (sum(coalesce(VAL_COFINS_ST, 0))) ValCofinsSt \n" +
                               "                    from OFI_SERVICO_OS \n" +
                               "                    where EMPRESA  = :Empresa\n" +
                               "                      and REVENDA  = :Revenda\n" +
                               "                      and NRO_OS   = :NroOS\n" +
                               "                      and TIPO_SERVICO in (SELECT TIPO_SERVICO \n" +
                               "                                             FROM OFI_TIPO_SERVICO \n" +
                               "                                            WHERE TIPO_SERVICO_OS = :TipoServicoOS) " + strIntervalo;
            // Without PCC retention on parts, only the service row is read, so part taxes are left
            // out of the totals.
            var sqlPcc = sql;
            if (a.clienteEmissaoNfRetemPccPecas == 'S')
            {
                // With the union, two rows can come back and the loop sums them; UNION ALL keeps
                // both rows even when service and parts totals are identical.
                sqlPcc += " union all \n" +
                          "                      Select (sum(coalesce(VAL_BASE_PCC , 0))) BasePccCsll, \n" +
                          "                           (sum(coalesce(VAL_PIS_ST, 0))) +  \n" +
                          "                             (sum(coalesce(VAL_COFINS_ST, 0))) + \n" +
                          "                             (sum(coalesce(VAL_CSLL, 0))) ValorPccOs, \n" +
                          "                           (sum(coalesce(VAL_PIS_ST, 0))) + \n" +
                          "                             (sum(coalesce(VAL_COFINS_ST, 0))) TotalPisCofinsSt, \n" +
                          "                           (sum(coalesce(VAL_CSLL, 0))) TotalCsll, \n" +
                          "                           (sum(coalesce(VAL_PIS_ST, 0))) ValPisSt, \n" +
                          "                           (sum(coalesce(VAL_COFINS_ST, 0))) ValCofinsSt\n" +
                          "                    from OFI_PECA_OS \n" +
                          "                      where EMPRESA  = :Empresa\n" +
                          "                        and REVENDA  = :Revenda\n" +
                          "                        and NRO_OS   = :NroOS\n" +
                          "                        and TIPO_SERVICO in (SELECT TIPO_SERVICO \n" +
                          "                                               FROM OFI_TIPO_SERVICO \n" +
                          "                                              WHERE TIPO_SERVICO_OS = :TipoServicoOS) " + strIntervalo;
            }

            // The totals in a are zeroed before the loop, so after the call they reflect only this
            // query, not earlier calculations.
            var valCalcPcc = 0M;
            a.totPccCsll = 0M;
            a.totPccPisCofinsSt = 0M;
            a.basePccCsll = 0;
            a.valPisSt = 0;
            a.valCofinsSt = 0;
            a.valCsll = 0;
            //
            foreach (var result in this.DbContext.ObterLista<ConsultaTotalImpostoModel>(sqlPcc, 
                new
                {
                    a.request.Empresa,
                    a.request.Revenda,
                    a.request.NroOS,
                    a.request.TipoServicoOS,
                    ListSolicitacoesFechamento = a.request.ListSolicitacoesFechamento?.Split(",").Select(s => s.Trim()).ToArray()//Já que a string esta vindo separada por virgula ex: 2391, 2398, 2400            
                }, null, true, null, null, false))
            {
                // Summing across the returned rows adds the service and part rows together.
                // Example: service PCC 40 plus parts PCC 25 returns 65.
                valCalcPcc += result.ValorPccOs.GetValueOrDefault();
                a.totPccCsll += result.TotalCsll.GetValueOrDefault();
                a.totPccPisCofinsSt += result.TotalPisCofinsSt.GetValueOrDefault();
                a.basePccCsll += result.BasePccCsll.GetValueOrDefault();
                a.valPisSt += result.ValPisSt.GetValueOrDefault();
                a.valCofinsSt += result.ValCofinsSt.GetValueOrDefault();
                // valCsll is filled from TotalCsll, which is the same CSLL sum that goes into
                // totPccCsll.
                a.valCsll += result.TotalCsll.GetValueOrDefault();
            }
            // Returns the combined PIS ST + COFINS ST + CSLL amount. The component totals are left
            // in a for the caller.
            return valCalcPcc;
        }
    }
}
