/*
 * Builds the part lines for closing a service order, computes IPI and FCP-ST per part and writes
 * them to OFI_PECA_OS, and totals PIS/COFINS/CSLL. ObterItensOsPecas sets the shared state that
 * later steps read: it resets the accumulator fields, fixes PvIndicadorPresenca, fills PecasOs
 * through ObterPecasOs or ObterPecasSolicitadas, and splits part totals into ST and non-ST.
 * GravaIPI walks the same PecasOs and reuses PvIndicadorPresenca, so it depends on that earlier
 * call. CalculaGravaPcc either sums stored per-line values or runs CalculoDoPCC, and then returns
 * GravaValorPCC's result.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        /// <summary>
        /// Returns one 'P' line per PecasOs entry, numbered from 1 in Lancamento. As a side effect
        /// it sets the PCC bases, TotPecasST and TotPecasPN. PerDesconto is used only when
        /// ProcessaSolicitados is false.
        /// </summary>
        private List<FechaOsItensOsModel> ObterItensOsPecas(Boolean ProcessaSolicitados = false, decimal PerDesconto = 0)
        {
            List<FechaOsItensOsModel> produtos = new List<FechaOsItensOsModel>();
            Int32 lancamento = 0;

            // Every accumulator is zeroed first, so a second call starts again rather than adding
            // to an earlier call's totals.
            BasePccPisCofinsStTg = 0;
            PvTotICMSRetido = 0;
            PvTotBaseICMSRetido = 0;
            PvBaseFCPST = 0;
            PvVlrFCPST = 0;
            PvFCPST = 0;
            PvTotICMSRetidoNaoSoma = 0;
            PvTot_Aux_Pecas = 0;

            TotPecasPN = 0;
            TotPecasST = 0;

            FechaOsFatDadosAdicionaisModel pvDadosAdic = ObterFatDadosAdicionais();
            // With no additional data, or a contact of zero or less, the indicator comes from
            // RetornaIndPresEConsFinal. An empty first element counts as 1.
            if (pvDadosAdic == null || pvDadosAdic.Contato <= 0)
            {
                String[] retornoCfPresenca = atendimentoBalcao.RetornaIndPresEConsFinal(Empresa, Revenda, Contato, Parametros.Revenda.Uf);
                PvIndicadorPresenca = String.IsNullOrEmpty(retornoCfPresenca[0]) ? 1 : ((string)retornoCfPresenca[0]).ToInt();

                // An indicator of 1 must also pass AlteraIndicPresençaConformeUF. If that returns
                // false, closing stops with error 2631.
                if ((PvIndicadorPresenca == 1) && !AlteraIndicPresençaConformeUF())
                {
                    throw new BeltaroParametrosRequestInvalidos("[Erro 2631] Ocorreu um erro na atualização do indicador de presença desta O.S.! Verifique se o Indicador de presença está correto, clicando no botão < Inf. Adicionais>!");
                }
            }
            else
            {
                // A stored indicator of null also falls back to 1.
                PvIndicadorPresenca = pvDadosAdic.IndicadorPresenca ?? 1;
            }

            // Chooses where PecasOs is loaded from. The loop below only reads that collection.
            if (ProcessaSolicitados)
            {
                ObterPecasSolicitadas();
            }
            else
            {
                ObterPecasOs();
            }

            // Retained ICMS is computed and written only for the order's own parts, never for
            // requested parts.
            if (!ProcessaSolicitados)
            {
                CalculaEGravaICMSRetido(PerDesconto);
            }

            FechaOsItensOsModel produto;

            foreach (var pepoItem in PecasOs)
            {
                lancamento++;

                produto = new FechaOsItensOsModel();
                produto.Lancamento = lancamento;
                // 'P' marks a part line. CalculaValorFcpSt later filters the item list on this
                // value.
                produto.Tipo = 'P';
                produto.Codigo = pepoItem.ItemEstoque;
                produto.TipoServicoOs = pepoItem.TipoServicoOs;
                produto.TipoServico = pepoItem.TipoServico;
                produto.CodItem = pepoItem.ItemEstoquePub;
                produto.DesItem = pepoItem.DesItemEstoque;
                produto.Qtde = pepoItem.Quantidade;
                produto.ValUnitario = pepoItem.ValUnitario;
                produto.PerDesconto = pepoItem.PerDesconto;
                produto.ValDesconto = pepoItem.ValDesconto;
                produto.ValIcmsComoDesconto = decimal.Zero;
                produto.Substituicao = pepoItem.Substituicao;
                produto.PctPisImporta = pepoItem.PctPisImporta;
                produto.PctCofinsImporta = pepoItem.PctCofinsImporta;
                produto.AliquotaIpi = pepoItem.AliquotaIpi;
                produto.ValIpi = pepoItem.ValIpi;
                produto.AcrescimoDesconto = pepoItem.AcrescimoDesconto ?? 'N';
                produto.PoliticaPreco = 0;
                produto.ValFranquia = pepoItem.ValDescontoFranquia;
                produto.ValBaseIssqnRetido = 0;
                produto.ValIssRetido = 0;
                produto.ValInssRetido = 0;
                produto.CodigoTributacao = 0;
                produto.ValDescontoIrrf = pepoItem.ValDescontoIrrf;
                produto.ValTotal = 0;
                produto.ValRetencaoPis = 0;
                produto.ValRetencaoCofins = 0;
                produto.ValFrete = pepoItem.ValFrete;
                produto.ValSeguro = pepoItem.ValSeguro;
                produto.ValEmbalagem = pepoItem.ValEmbalagem;
                produto.ValEncargosFinanceiros = pepoItem.ValEncargosFinanceiros;
                produto.PosicaoFiscal = pepoItem.PosicaoFiscal;

                produtos.Add(produto);

                // A positive quantity gives Qtde*ValUnitario-ValDesconto, rounded to 2 places: 2 x
                // 10.00 with 1.00 discount gives 19.00. Any other quantity is computed on the
                // absolute value and negated, so -2 x 10.00 with 1.00 discount gives -19.00. A
                // quantity of 0 takes this branch and yields +ValDesconto.
                if (produto.Qtde > 0)
                {
                    produto.ValTotal = (produto.Qtde * produto.ValUnitario - produto.ValDesconto).Arredonda(2);
                }
                else
                {
                    produto.ValTotal = ((produto.Qtde * -1 * produto.ValUnitario - produto.ValDesconto) * -1).Arredonda(2);
                }

                // The tax code depends on the transaction, the customer, the fiscal position and
                // the presence indicator. The same call is repeated in GravaIPI.
                produto.CodigoTributacao = funcoesGerais.RetornaCodTributacao(Empresa, Revenda, TransacaoNF, pepoItem.CodigoTributacaoS, ClienteNf, pepoItem.PosicaoFiscal, PvIndicadorPresenca);

                // valida is true when the item carries no PIS and no COFINS base at all.
                Boolean valida = (pepoItem.BasePis + pepoItem.BaseCofins) == 0;

                // Only public-agency customers use the item's own flag. For every other customer
                // the flag is forced to 'S'.
                Char CalculaPisCofinsStNaoMonof = VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf) ? pepoItem.CalculaPisCofinsStNaoMonof : 'S';
                //[369514-99] = somar ao valores das peças a base de PCC quando [final do if] for 'SIM'
                if ((Parametros.PessoaJuridicaNf.CalculaPccPecas ?? 'N') == 'S')
                {
                    if ((!valida && CalculaPisCofinsStNaoMonof == 'S') ||
                        (valida && VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf) &&
                        Parametros.Revenda.ReterPiscofinsStMonoOp == "S" && pepoItem.CalculaPisCofinsStMonofase == "S"))
                    {
                        PvTot_Aux_Pecas += produto.ValTotal;
                    }
                }
                // The same test feeds BasePccPisCofinsStTg, but only when parts are not exempt
                // from PIS/COFINS. The ' ' and 'N' null defaults behave alike, since neither
                // equals 'S'.
                if (!Parametros.Impostos.IsentarPisCofinsPecas)
                {
                    if ((Parametros.PessoaJuridicaNf.CalculaPccPecas ?? ' ') == 'S')
                    {
                        if ((!valida && CalculaPisCofinsStNaoMonof == 'S') ||
                            (valida && VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf) &&
                            Parametros.Revenda.ReterPiscofinsStMonoOp == "S" && pepoItem.CalculaPisCofinsStMonofase == "S"))
                        {
                            BasePccPisCofinsStTg = BasePccPisCofinsStTg + produto.ValTotal;
                        }
                    }
                }

                // Any Substituicao other than exactly "ST", including null, counts as a normal
                // part.
                if (produto.Substituicao == "ST")
                {
                    TotPecasST += produto.ValTotal;
                }
                else
                {
                    TotPecasPN += produto.ValTotal;
                }
            }

            return produtos;
        }
        /// <summary>
        /// Grava o IPI de peças
        /// </summary>
        public decimal GravaIPI()
        {
            // Sum of the IPI written in this call. It is also the return value.
            decimal SomaIPIPerNormal = 0;

            //CALCULA O IPI
            char pvVendFatIpiVenda = 'N';
            // The transaction's IpiVenda flag defaults to 'N' when the tax parameters or the
            // transaction type are missing.
            if (Parametros.Impostos != null)
            {
                if (Parametros.Impostos.FatTipoTransacao != null)
                {
                    pvVendFatIpiVenda = Parametros.Impostos.FatTipoTransacao.IpiVenda ?? 'N';
                }
            }

            foreach (var pepoRow in PecasOs)
            {
                var pvCodigoTributacao = funcoesGerais.RetornaCodTributacao(Empresa, Revenda, TransacaoNF, pepoRow.CodigoTributacaoS, ClienteNf, pepoRow.PosicaoFiscal, PvIndicadorPresenca);
                // A customer for whom EnquadramentoIPI returns true is excluded from IPI in the
                // test below.
                bool pvClienteIpi = FuncoesGerais.EnquadramentoIPI(Empresa, Revenda, TransacaoNF, pvCodigoTributacao, ClienteNf);

                // Only parts of the service-order type being closed are updated.
                // ObterPecasOsParaUpdate then returns the stored rows for that stock item.
                if (pepoRow.TipoServicoOs == TipoServicoOs)
                {
                    var pecasParaAtualizar = ObterPecasOsParaUpdate(pepoRow.ItemEstoque);

                    foreach (var pvPecaOs in pecasParaAtualizar)
                    {
                        decimal pvSubTotal;
                        // Same subtotal rule as in ObterItensOsPecas, applied to the stored row
                        // rather than the in-memory line.
                        if (pvPecaOs.Quantidade > 0)
                        {
                            pvSubTotal = (pvPecaOs.Quantidade * pvPecaOs.ValUnitario - pvPecaOs.ValDesconto).Arredonda(2);
                        }
                        else
                        {
                            pvSubTotal = ((pvPecaOs.Quantidade * -1 * pvPecaOs.ValUnitario - pvPecaOs.ValDesconto) * -1).Arredonda(2);
                        }

                        // IPI is written only when all of these hold: the revenda, the item and
                        // the transaction allow it; the customer is not excluded; the quantity is
                        // positive; the rate is above zero; and the row's TipoServico matches.
                        // Rows that fail any check are not updated and keep their stored VAL_IPI.
                        if ((Parametros.Revenda.IpiVenda ?? 'N') == 'S')
                        {
                            if ((pepoRow.IpiVenda ?? 'N') == 'S' && pvVendFatIpiVenda == 'S' && !pvClienteIpi &&
                                pvPecaOs.Quantidade > 0 && pepoRow.AliquotaIpi > 0 && pepoRow.TipoServico == pvPecaOs.TipoServico)
                            {
                                // A subtotal of 19.00 at a 5 percent rate gives 0.95, rounded
                                // through RoundToCNPDecimal at -2.
                                Decimal pvIpi = CNPUtils.RoundToCNPDecimal(pvSubTotal * pepoRow.AliquotaIpi / 100, -2);
                                Decimal pvPerIpi = pepoRow.AliquotaIpi;

                                SomaIPIPerNormal += pvIpi;

                                string updt = @"UPDATE OFI_PECA_OS
                                            SET VAL_IPI = :vlrIpi,
                                                PER_IPI = :aliquotaIpi
                                          WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda
                                            AND NRO_OS = :NroOs
                                            AND NRO_LANCAMENTO = :NroLancamento";

                                // The row is matched by company, revenda, order number and entry
                                // number, so each stored row gets its own value.
                                DbContext.Execute(updt, new
                                {
                                    vlrIpi = pvIpi,
                                    aliquotaIpi = pvPerIpi,
                                    Empresa = pvPecaOs.Empresa,
                                    Revenda = pvPecaOs.Revenda,
                                    NroOs = pvPecaOs.NroOs,
                                    NroLancamento = pvPecaOs.NroLancamento
                                }, DbTransaction);
                            }
                        }
                    }
                }
            }
            return SomaIPIPerNormal;
        }

        /// <summary>
        /// Returns the summed FCP-ST over all part lines of ObterItensOs and writes base, rate and
        /// value on each stored part row that qualifies.
        /// </summary>
        public decimal CalculaValorFcpSt()
        {
            Decimal pvSumVFCPSt = 0;

            foreach (var padoPecaServico in ObterItensOs().Where(p => p.Tipo == 'P').Select(p => p).ToList())
            {
                // The CFO is resolved per line from the state, transaction, customer, tax code,
                // fiscal position and presence indicator. It then selects that CFO's flags below.
                var pvCFO = MelveLin.Geral.Modulos.GerRetornaCodigoFiscalDeOperacao.RetornaCFO(Empresa, Revenda, Parametros.Revenda.Uf, TransacaoNF,
                                                        ClienteNf, padoPecaServico.CodigoTributacao, "P", "", padoPecaServico.PosicaoFiscal, PvIndicadorPresenca);

                string sql =
                    $@"SELECT SOMA_ICMS_RETIDO_NOTA as SomaIcmsRetidoNota, 
                                   ALIQUOTA_ICMS as AliquotaIcms, 
                                   ICMS_RETIDO as IcmsRetido,
                                   CALC_ICMS_RETIDO_SEM_SOMARNF as CalcIcmsRetidoSemSomarNf, 
                                   SOMA_ICMS_RETIDO_NOTA_DE as SomaIcmsRetidoNotaDe,
                                   SOMA_ICMS_RETIDO_NOTA_PF as SomaIcmsRetidoNotaPf, 
                                   CALCULAR_ICMS_ST_BRUTO as CalcularIcmsStBruto,
                                   PCT_FECOP as PctFecop
                              FROM FAT_CODFISCAL_OPERACAO
                             WHERE EMPRESA = :Empresa
                               AND REVENDA = :Revenda
                               AND CODFISCAL_OPERACAO = :codCfo";


                var padoDadosCfo = DbContext.Obter<FechaOsDadosCodFiscalOperacaoModel>(sql, new
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    codCfo = pvCFO,
                }, DbTransaction);

                // pvICMSDifal stays 'N' when the CFO row is missing or none of its three
                // retained-ICMS-on-invoice flags is 'S'. In that case nothing is written or added
                // for the line.
                var pvICMSDifal = 'N';
                if (padoDadosCfo != null)
                {
                    if ((padoDadosCfo.SomaIcmsRetidoNota == 'S') ||
                        (padoDadosCfo.SomaIcmsRetidoNotaDe ?? 'N') == 'S' ||
                        (padoDadosCfo.SomaIcmsRetidoNotaPf ?? 'N') == 'S')
                    {
                        pvICMSDifal = 'S';
                    };
                }

                var pecasParaAtualizar = ObterPecasOsParaUpdate(padoPecaServico.Codigo);
                // The FCP-ST rate is looked up once per line and applied to every stored row of
                // that item.
                Decimal pecaPvAliqFcpST = Convert.ToDecimal(FuncoesGerais.RetornaAliquotaFCPST(Empresa, Revenda, pvCFO, ClienteNf));

                if (pvICMSDifal == 'S')
                {
                    foreach (var pafopuRow in pecasParaAtualizar)
                    {
                        // Rows with a null or non-positive retained-ICMS base are skipped and left
                        // unchanged.
                        if ((pafopuRow.BaseIcmsRetido ?? 0) > 0)
                        {
                            if (pecaPvAliqFcpST > 0)
                            {
                                pafopuRow.ValBcFcpSt = pafopuRow.BaseIcmsRetido;
                                pafopuRow.AliqFcpSt = pecaPvAliqFcpST;
                                // The base is the retained-ICMS base: 1000.00 at 2 percent gives
                                // 20.00, cut to two places by Trunca. Only this positive-rate
                                // branch adds to the returned sum.
                                pafopuRow.ValFcpSt = ((pafopuRow.BaseIcmsRetido ?? 0) * pecaPvAliqFcpST / 100).Trunca(2);
                                pvSumVFCPSt = pvSumVFCPSt + (pafopuRow.ValFcpSt ?? 0);
                            }
                            else
                            {
                                // A zero rate still writes the row, clearing any FCP-ST values
                                // stored earlier.
                                pafopuRow.ValBcFcpSt = 0;
                                pafopuRow.AliqFcpSt = 0;
                                pafopuRow.ValFcpSt = 0;
                            }
                            sql = @"UPDATE OFI_PECA_OS SET VAL_BCFCP_ST = :ValBcFcpSt,
                                                       ALIQ_FCP_ST = :AliqFcpSt,
                                                       VAL_FCP_ST = :ValFcpSt
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND NRO_OS = :NroOs
                                   AND NRO_LANCAMENTO = :NroLancamento
                                   AND ITEM_ESTOQUE = :ItemEstoque";

                            // The row object is passed as the parameter source, so its property
                            // values fill the named placeholders, including ItemEstoque.
                            DbContext.Execute(sql, pafopuRow, DbTransaction);
                        }
                    }
                }
            }

            return pvSumVFCPSt;
        }

        /// <summary>
        /// With cash-regime PCC the stored per-line values are summed. Otherwise CalculoDoPCC
        /// computes them. The first path's return value is discarded; only the fields it sets carry
        /// forward to GravaValorPCC.
        /// </summary>
        public decimal CalculaGravaPcc()
        {
            if (Parametros.Revenda.PccRegimeCaixa == "S")
            {
                RetornaTotalPCCCondPagto();
            }
            else
            {
                CalculoDoPCC();
            }

            return GravaValorPCC();
        }

        /// <summary>
        /// Sums the stored PCC values of the order's service rows, and also of its part rows when
        /// the customer has CalculaPccPecas = 'S'. Both queries are limited to the current
        /// service-order type. The result sets the PCC fields, and the return value is the combined
        /// PIS + COFINS + CSLL.
        /// </summary>
        public decimal RetornaTotalPCCCondPagto()
        {
            // Each SELECT is an ungrouped aggregate, so each branch returns a single summary row.
            // RetornaCondicaoSolPmsScania appends extra filter text to each branch.
            string sSQL =
                $@"SELECT (SUM(COALESCE(VAL_BASE_PCC , 0))) BASE_PCC_CSLL,
                                (SUM(COALESCE(VAL_PIS_ST, 0))) + (SUM(COALESCE(VAL_COFINS_ST, 0))) + (SUM(COALESCE(VAL_CSLL, 0))) VALOR_PCC_OS,
                                (SUM(COALESCE(VAL_PIS_ST, 0))) + (SUM(COALESCE(VAL_COFINS_ST, 0))) TOTAL_PIS_COFINS_ST,
                                (SUM(COALESCE(VAL_CSLL, 0))) TOTAL_CSLL,
                                (SUM(COALESCE(VAL_PIS_ST, 0))) VAL_PIS_ST,
                                (SUM(COALESCE(VAL_COFINS_ST, 0))) VAL_COFINS_ST
                           FROM OFI_SERVICO_OS
                          WHERE EMPRESA  = :Empresa
                            AND REVENDA  = :Revenda
                            AND NRO_OS   = :NroOs
                            AND TIPO_SERVICO IN (SELECT TIPO_SERVICO
                                                   FROM OFI_TIPO_SERVICO
                                                  WHERE TIPO_SERVICO_OS = :TipoServicoOs)
                            {RetornaCondicaoSolPmsScania(String.Empty)}";

            if (((Parametros.PessoaJuridicaNf.CalculaPccPecas ?? 'N') == 'S'))
            {
                sSQL +=
                    $@"UNION 
                          SELECT (SUM(COALESCE(VAL_BASE_PCC , 0))) BASE_PCC_CSLL,
                                 (SUM(COALESCE(VAL_PIS_ST, 0))) + (SUM(COALESCE(VAL_COFINS_ST, 0))) + (SUM(COALESCE(VAL_CSLL, 0))) VALOR_PCC_OS,
                                 (SUM(COALESCE(VAL_PIS_ST, 0))) + (SUM(COALESCE(VAL_COFINS_ST, 0))) TOTAL_PIS_COFINS_ST,
                                 (SUM(COALESCE(VAL_CSLL, 0))) TOTAL_CSLL,
                                 (SUM(COALESCE(VAL_PIS_ST, 0))) VAL_PIS_ST,
                                 (SUM(COALESCE(VAL_COFINS_ST, 0))) VAL_COFINS_ST
                            FROM OFI_PECA_OS
                           WHERE EMPRESA  = :Empresa
                             AND REVENDA  = :Revenda
                             AND NRO_OS   = :NroOs
                             AND TIPO_SERVICO IN (SELECT TIPO_SERVICO
                                                    FROM OFI_TIPO_SERVICO
                                                   WHERE TIPO_SERVICO_OS = :TipoServicoOs)
                             {RetornaCondicaoSolPmsScania(String.Empty)}";
            }

            var parametrosDados = DbContext.ObterLista<FechaOsDadosPccCondPagtoModel>(sSQL, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NroOs = NroOs,
                TipoServicoOs = TipoServicoOs
            }, DbTransaction);

            Decimal fValTotPCCServ = 0;

            // The fields are reset before summing, so they reflect only the rows read here.
            TotPCCCSLL = 0;
            TotPCCPisCofinsST = 0;
            BasePCCCSLL = 0;
            ValPISST = 0;
            ValCOFINSST = 0;
            ValCSLL = 0;

            foreach (var padoItem in parametrosDados)
            {
                fValTotPCCServ = fValTotPCCServ + padoItem.ValorPccOs;
                TotPCCCSLL = TotPCCCSLL + padoItem.TotalCsll;
                TotPCCPisCofinsST = TotPCCPisCofinsST + padoItem.TotalPisCofinsSt;
                BasePCCCSLL = BasePCCCSLL + padoItem.BasePccCsll;
                ValPISST = ValPISST + padoItem.ValPisSt;
                ValCOFINSST = ValCOFINSST + padoItem.ValCofinsSt;
                // ValCSLL and TotPCCCSLL are fed from the same TotalCsll column and end up equal.
                ValCSLL = ValCSLL + padoItem.TotalCsll;
            }

            return fValTotPCCServ;
        }

        /// <summary>
        /// The tax is the service value times the revenda's PIS-ST percentage over 100, rounded
        /// through RoundToCNPDecimal at -2. A null percentage gives 0. For example, 1000.00 at 0.65
        /// gives 6.50.
        /// </summary>
        private decimal CalculaPIS(decimal pVlrServico)
        {
            return CNPUtils.RoundToCNPDecimal(pVlrServico * (Parametros.Revenda.PctPisSt ?? 0m) / 100M, -2);
        }

        /// <summary>
        /// Same formula as CalculaPIS, using the COFINS-ST percentage.
        /// </summary>
        private decimal CalculaCOFINS(decimal pVlrServico)
        {
            return CNPUtils.RoundToCNPDecimal(pVlrServico * (Parametros.Revenda.PctCofinsSt ?? 0m) / 100M, -2);
        }

        /// <summary>
        /// Same formula as CalculaPIS, using the CSLL percentage.
        /// </summary>
        private decimal CalculaCSLL(decimal pVlrServico)
        {
            return CNPUtils.RoundToCNPDecimal(pVlrServico * (Parametros.Revenda.PctCsll ?? 0m) / 100M, -2);
        }

        /// <summary>
        /// Recomputes PIS-ST, COFINS-ST and CSLL from the base fields already set. Only the taxes
        /// whose condition holds are added to the two totals.
        /// </summary>
        private void CalculaValPCC()
        {
            TotPCCCSLL = 0;
            TotPCCPisCofinsST = 0;

            // Each tax applies when the customer's matching incidence flag is 'S', or when the
            // service was done outside the revenda.
            if (((Parametros.PessoaJuridicaNf.IncidePisSt ?? 'N') == 'S') || Parametros.OrdemServico.ServicoFeitoForaRevenda == 'S')
            {
                // PIS and COFINS use BasePccPisCofinsSt, not the BasePccPisCofinsStTg total that
                // ObterItensOsPecas builds.
                ValPISST = CalculaPIS(BasePccPisCofinsSt);
                TotPCCPisCofinsST = TotPCCPisCofinsST + (ValPISST ?? 0);
            }

            if (((Parametros.PessoaJuridicaNf.IncideCofinsSt ?? 'N') == 'S') || Parametros.OrdemServico.ServicoFeitoForaRevenda == 'S')
            {
                ValCOFINSST = CalculaCOFINS(BasePccPisCofinsSt);
                TotPCCPisCofinsST = TotPCCPisCofinsST + (ValCOFINSST ?? 0);
            }

            if (((Parametros.PessoaJuridicaNf.IncideCsll ?? 'N') == 'S') || Parametros.OrdemServico.ServicoFeitoForaRevenda == 'S')
            {
                // CSLL uses its own base, BasePCCCSLL, treated as 0 when null.
                ValCSLL = CalculaCSLL(BasePCCCSLL ?? 0);
                TotPCCCSLL = TotPCCCSLL + (ValCSLL ?? 0);
            }
        }
    }
}
