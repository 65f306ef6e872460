/*
 * Works out a parts item's profitability after taxes, and the PIS and COFINS rates that apply to
 * an item. CalculaBaseAliquotaPisCofins reads an item's PIS/COFINS bases and import rates plus the
 * reseller's rates, and lets EscolheAliquotaPraticada pick one rate for each tax.
 * CalculaRentabilidadeReal reads, in turn, parts parameters, transaction flags, reseller, customer
 * and item tax data. From these it derives the ICMS amount and the PIS and COFINS amounts on the
 * sale, then calls CalculaRentabilidades for cost and expenses and adds those taxes to the
 * expenses. It returns a margin percentage, an optional price built from a desired margin and,
 * when NOVOCALC_RENTABILIDADE is "S", a second margin over the sale net of a configurable tax
 * total, all through ref parameters.
 */
using System;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using System.Data;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Geral.Compartilhado;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Returns the PIS and COFINS bases of the item together with the rates to apply. The rate
        /// fields hold the choice made by EscolheAliquotaPraticada, not the raw import rates read
        /// from the item.
        /// </summary>
        private BaseAliquotaPisCofinsModel CalculaBaseAliquotaPisCofins(int empresa,int revenda,int codigoItemEstoque, bool usaRentabilidadeReal)
        {
		
		// codigoItemEstoque is matched against ITEM_PUBLICO in PEC_ITEM_RELACAO, so the caller
		// passes the public item code; the join maps it to the company's own stock item.
		var sql = $@"SELECT 
						PIE.BASE_PIS BasePis,
						PIE.BASE_COFINS BaseCofins,
						PIE.PCT_PIS_IMPORTA AliquotaPis,
						PIE.PCT_COFINS_IMPORTA AliquotaCofins
					FROM PEC_ITEM_ESTOQUE PIE 
						INNER JOIN PEC_ITEM_RELACAO PIR 
							ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
						WHERE 
							PIE.EMPRESA = {empresa}
							AND PIR.ITEM_PUBLICO = {codigoItemEstoque} ";

            var aliquotaPisCofins = Conexao.GetInstance().Obter<BaseAliquotaPisCofinsModel>(sql, true);

            // With no item row, every base and import rate becomes 0, so each rate falls through
            // to the reseller's rate in EscolheAliquotaPraticada.
            if (aliquotaPisCofins == null)
            {
                aliquotaPisCofins = new BaseAliquotaPisCofinsModel
                {
                    BasePis = 0,
                    BaseCofins = 0,
                    AliquotaCofins = 0,
                    AliquotaPis = 0
                };
            }

            sql = $@"SELECT 
						PCT_PIS AliquotaPis,
						PCT_COFINS AliquotaCofins
                    FROM GER_REVENDA
                    WHERE
                        EMPRESA = {empresa}
                        AND REVENDA = {revenda} ";

            // The reseller row supplies the fallback rates; its null rate fields are read as 0
            // below.
            var aliquotaRevenda = Conexao.GetInstance().Obter<BaseAliquotaPisCofinsModel>(sql, true);

            // Null fields are coalesced to 0 before the choice. COFINS and PIS go through the same
            // rule independently, so one can come from the item and the other from the reseller.
            aliquotaPisCofins.AliquotaCofins = EscolheAliquotaPraticada(aliquotaPisCofins.AliquotaCofins??0, aliquotaPisCofins.BaseCofins??0, aliquotaRevenda.AliquotaCofins??0, usaRentabilidadeReal);
            aliquotaPisCofins.AliquotaPis = EscolheAliquotaPraticada(aliquotaPisCofins.AliquotaPis??0, aliquotaPisCofins.BasePis??0, aliquotaRevenda.AliquotaPis??0, usaRentabilidadeReal);

            return aliquotaPisCofins;

        }

        /// <summary>
        /// Chooses the rate in three steps. If the item has a base above 0.001 and real
        /// profitability is off, the rate is 0. Otherwise a positive import rate wins, and failing
        /// that the reseller's rate is used. Example: with base 100 and usaRentabilidadeReal false
        /// the result is 0; with the flag true and import 2.1 it is 2.1; with import 0 and reseller
        /// 1.65 it is 1.65.
        /// </summary>
        private double? EscolheAliquotaPraticada(double aliquotaImporta, double baseCalculo, double aliquotaRevenda, bool usaRentabilidadeReal)
        {
            if (baseCalculo > 0.001  && !usaRentabilidadeReal)
            {
                return 0;
            }
            else if (aliquotaImporta > 0.001)
            {
                return aliquotaImporta;
            }
            return aliquotaRevenda;
        }

        /// <summary>
        /// Inputs are the sale value, freight, IPI and ICMS-ST for one item. renta, precoC and
        /// valorD start as whatever CalculaRentabilidades returns; valorImpostoNC and valorVendaNR
        /// are set only on some paths below. The call runs its DbContext queries inside
        /// dbTransaction when one is given.
        /// </summary>
        public void CalculaRentabilidadeReal(int empresa, int revenda, int codItem,
                                                    int? codDepartamento, int? codCliente, long? nroContato,
                                                    double venda,
                                                    string ufCliente,
                                                    string transacao, string origem,
                                                    double valIpi,
                                                    ref double renta, ref double precoC, ref double valorD, ref double valorImpostoNC, ref double valorVendaNR,
                                                    ref string novoCalcRent,
                                                    int codClienteAnt,
                                                    int indicadorPresenca = 0, double valorICMSST = 0, double valFrete = 0, double? rentabilidadeDesejada = null, bool alteraQuantidadeButton = false, IDbTransaction dbTransaction = null)
        {
            OfiPecaPendenteModulo ofiPecaPendenteModulo = new();
            FuncoesGerais funcoesGerais = new(base.DbContext);
            // The parameter and transaction flags are kept as strings and compared with "S". While
            // empty they count as off, so a missing parameter row leaves every tax-sum flag off
            // and novoCalcRent keeps the caller's value.
            var somarIpiValorVenda = string.Empty;
            var somarICMS = string.Empty;
            var somarICMSPartDestRem = string.Empty;
            var somarICMSDifal_ICMSub = string.Empty;
            var somarPISCOFINSOut = string.Empty;
            var calculaPisCofins = string.Empty;
            var excluirICMS = string.Empty;
            var excluirFCP = string.Empty;
            var consFinal = string.Empty;
            var codFiscalOperacao = 0;
            var basePIS = 0.0;
            var baseCOFINS = 0.0;
            long? posicaoFiscal = 0;
            var basePis = 0.0;
            var BCRED_ISEN_OUT = string.Empty;
            var baseCofins = 0.0;
            var pctPisImporta = 0.0;
            var pctCofinsImporta = 0.0;
            var aliquotaICMS = 0.0;
            var icmsRetidoFonte = string.Empty;
            var IPINaBaseICMS = false;
            var reducao = 0.0;
            var stFonte = 0.0;
            var operacaoFiscal = 'N';
            var basePisSubstituto = 0.0;
            var baseCofinsSubstituto = 0.0;
            var aliqDiferimentoICMS = 0.0;
            var aliquotaIcms = 0.0;
            var agruparReducao = 0.0;
            var valorICMSPartDest = 0.0;
            var valorICMSPartRem = 0.0;
            var valorFCP = 0.0;
            var valorPisFrete = 0.0;
            var valorCofinsFrete = 0.0;
            var kv = 0.0;

            #region [ N?O MEXER NESSA PARTE DA CONSULTA ! FUN??O UTILIZADA NOS MODULOS DE PE?AS E LO. ]
            {
                var sqlSelPecaPaiParam = @" SELECT NOVOCALC_RENTABILIDADE NovoCalcRentabilidade,
                                 SOMAR_IPI_VALORVENDA SomarIpiValorVenda, 
                                 SOMAR_ICMS SomarICMS,
                                 SOMAR_ICMS_PARTDESTREM SomarICMSPartDestRem, 
                                 SOMAR_ICMS_DIFAL_ICMSSUB SomarICMSDifalICMSub, 
                                 SOMAR_PIS_COFINSOUT SomarPisConfinsOut 
                            FROM PEC_PARAMETRO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda";

                // Reads the switches that decide, further down, which taxes enter valorImpostoNC
                // and whether IPI is added to the sale value.
                var objReturnPecaPaiParam = base.DbContext.Obter<SelPecaPaiRentabilidadeReal>(sqlSelPecaPaiParam, new { empresa, revenda }, dbTransaction);
                if (objReturnPecaPaiParam != null)
                {
                    novoCalcRent = objReturnPecaPaiParam.NovoCalcRentabilidade.ToString();
                    somarIpiValorVenda = objReturnPecaPaiParam.SomarIpiValorVenda.ToString();
                    somarICMS = objReturnPecaPaiParam.SomarICMS.ToString();
                    somarICMSPartDestRem = objReturnPecaPaiParam.SomarICMSPartDestRem.ToString();
                    somarICMSDifal_ICMSub = objReturnPecaPaiParam.SomarICMSDifalICMSub.ToString();
                    somarPISCOFINSOut = objReturnPecaPaiParam.SomarPisConfinsOut.ToString();
                }
            }
            #endregion

            #region [ ESTA CONSULTA N?O SE APLICA A TODOS OS PROGRAMAS A QUAL MOD SELPECAPAI]

            {
                var sqlSelPecaPaiTipoTransacao = @" SELECT CALCULA_PIS_COFINS CalculaPisCofins,
                                              EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirICMS,
                                              EXCLUIR_FCP_BASE_PIS_COFINS  ExcluirFCP
                                         from FAT_TIPO_TRANSACAO
                                        where TIPO_TRANSACAO = :transacao";

                var objReturnPecaPaiTipoTransacao = base.DbContext.Obter<SelPecaPaiTipoTransacao>(sqlSelPecaPaiTipoTransacao, new { transacao }, dbTransaction);
                if (objReturnPecaPaiTipoTransacao != null)
                {
                    calculaPisCofins = objReturnPecaPaiTipoTransacao.CalculaPisCofins;
                    excluirICMS = objReturnPecaPaiTipoTransacao.ExcluirICMS;
                    excluirFCP = objReturnPecaPaiTipoTransacao.ExcluirFCP;

                }
                else
                {
                    // With no row for the transaction type, PIS and COFINS are calculated and
                    // neither ICMS nor FCP is removed from their base.
                    calculaPisCofins = "S";
                    excluirICMS = "N";
                    excluirFCP = "N";
                }
            }
            #endregion
            #region Verifica por revenda PIS e COFINS para venda do produto
            double dPctPisRevenda = 0;
            double dPctCofinsRevenda = 0;

            var sqlSelGerRevenda = @"  SELECT PCT_PIS PctPis,
                                            PCT_COFINS PctCofins,
                                            COD_TRIBUT_BCRED CodTributBCRED,
                                            UF UfRevenda
                                       from GER_REVENDA
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda";


            var objReturnGerRevenda = base.DbContext.Obter<SelPecaPaiGerRevendaTribut>(sqlSelGerRevenda, new { empresa, revenda }, dbTransaction);
            if (objReturnGerRevenda != null)
            {
                // The reseller's PIS and COFINS rates, rounded to two decimals, are taken only
                // when the transaction calculates these taxes. Otherwise they stay 0 unless the
                // item's import rates replace them below.
                if (calculaPisCofins == "S")
                {
                    dPctPisRevenda = Math.Round(objReturnGerRevenda.PctPis, 2);
                    dPctCofinsRevenda = Math.Round(objReturnGerRevenda.PctCofins, 2);
                }
                if (!string.IsNullOrEmpty(objReturnGerRevenda.CodTributBCRED.ToString()))
                {
                    _ = objReturnGerRevenda.CodTributBCRED;
                }
            }
            #endregion
            #region verifica o PIS e o COFINS por revenda ou na o do cliente, conforme codigo tributacao
            double valorPisCofinsClientes = 0;
            {

                // The customer lookup runs only when codClienteAnt differs from codCliente.
                // codCliente is cast to int here and to long further down.
                if (codClienteAnt != codCliente)
                {
                    codClienteAnt = (int)codCliente;

                    var sqlSelFatPesJuri = @" SELECT BC_REDUZ
                                              from FAT_PESSOA_JURIDICA 
                                             where CLIENTE = :cliente";

                    var objReturnFatPesJuri = base.DbContext.Obter<string>(sqlSelFatPesJuri, new { cliente = codCliente }, dbTransaction);
                    // BC_REDUZ decides consFinal: a missing or empty value, or any value other
                    // than "N", gives "N".
                    if (string.IsNullOrEmpty(objReturnFatPesJuri) || (objReturnFatPesJuri != "N"))
                    {
                        consFinal = "N";
                    }
                    else
                    {
                        consFinal = objReturnFatPesJuri;
                    }

                    // The reseller's reduced-base tax code is stored in valorPisCofinsClientes. It
                    // later replaces the tax code when the operation has no substitution.
                    if ((consFinal == "S") && (objReturnGerRevenda != null))
                    {
                        valorPisCofinsClientes = objReturnGerRevenda.CodTributBCRED;
                    }
                }
            }
            #endregion

            var sqlSelPecItemEst = @" SELECT CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                            BASE_PIS BasePis,
                                            BASE_COFINS BaseCofins,
                                            PCT_PIS_IMPORTA PctPisImporta,
                                            PCT_COFINS_IMPORTA PctCofinsImporta,
                                            POSICAO_FISCAL PosicaoFiscal
                                       from PEC_ITEM_ESTOQUE 
                                      where EMPRESA = :empresa
                                        and ITEM_ESTOQUE = :codItem";

            // Supplies the item's outgoing tax code, its PIS/COFINS bases as percentages and its
            // fiscal position, all used below.
            var objReturnPecItemEst = base.DbContext.Obter<SelPecaPaiItemEstoqueFiscal>(sqlSelPecItemEst, new { empresa, codItem }, dbTransaction);
            if (objReturnPecItemEst != null)
            {
                codFiscalOperacao = objReturnPecItemEst.CodigoTributacaoS;
                basePis = objReturnPecItemEst.BasePis;
                baseCofins = objReturnPecItemEst.BaseCofins;
                posicaoFiscal = (long)objReturnPecItemEst.PosicaoFiscal;

                // A positive import rate on the item replaces the reseller rate. It is not
                // rounded, and it applies even when the transaction turned PIS/COFINS off.
                if (objReturnPecItemEst.PctPisImporta > 0)
                {
                    dPctPisRevenda = objReturnPecItemEst.PctPisImporta;
                }
                if (objReturnPecItemEst.PctCofinsImporta > 0)
                {
                    dPctCofinsRevenda = objReturnPecItemEst.PctCofinsImporta;
                }
            }

            // When the caller gives no presence indicator and there is a contact number, both the
            // indicator and consFinal are filled from the contact through ref parameters.
            if (indicadorPresenca == 0)
            {
                if (nroContato > 0)
                {
                    if (objReturnGerRevenda != null)
                    {
                        RetornaIndPresEConsFinal(empresa, revenda, nroContato, ref indicadorPresenca, ref consFinal, objReturnGerRevenda.UfRevenda, dbTransaction);
                    }
                }
            }

            double bC_ICM = 0;
            int CFOP = 0;
            int codFiscalNew = codFiscalOperacao;

            {
                #region Verifica a Tributacao de Entrada

                // Resolves the tax code for this transaction, item code, customer, fiscal position
                // and presence indicator. Its row in GER_CODIGO_TRIBUTACAO gives the ICMS base and
                // the operation type.
                var mcFop = funcoesGerais.RetornaCodTributacao(empresa, revenda, transacao, codFiscalNew, (long)codCliente, posicaoFiscal, indicadorPresenca, dbTransaction);

                var sqlSelGerCodTributa = @" SELECT BASE_ICM BaseICM,
                                              SUBSTITUICAO Substituicao,
                                              OPERACAO_FISCAL OperacaoFiscal,
                                              BCRED_ISEN_OUT BCRedIsenOut
                                         FROM GER_CODIGO_TRIBUTACAO
                                        WHERE EMPRESA = :empresa
                                          and CODIGO_TRIBUTACAO = :codTributacao";


                var objReturnGerCodTributa = base.DbContext.Obter<SelPecaPaiTributacao>(sqlSelGerCodTributa, new { empresa, codTributacao = mcFop }, dbTransaction);
                // A missing row gives st a blank, which is not 'N', so the reduced-base code is
                // not used then.
                var st = objReturnGerCodTributa?.Substituicao ?? ' ';
                if (consFinal == "S" && !(valorPisCofinsClientes.IsEqual(0)) && st == 'N')
                {
                    mcFop = (int)valorPisCofinsClientes;
                    objReturnGerCodTributa = base.DbContext.Obter<SelPecaPaiTributacao>(sqlSelGerCodTributa, new { empresa, codTributacao = mcFop }, dbTransaction);
                }

                // Without a tax code row, operacaoFiscal is blank and bC_ICM is 0, so the ICMS
                // amount below comes out as 0.
                operacaoFiscal = objReturnGerCodTributa?.OperacaoFiscal ?? ' ';
                bC_ICM = objReturnGerCodTributa?.BaseICM ?? 0;
                BCRED_ISEN_OUT = objReturnGerCodTributa?.BCRedIsenOut ?? "N";

                #endregion
            }

            #region Obtem Aliquota
            var ufRevenda = objReturnGerRevenda.UfRevenda;
            // The fiscal operation code (CFOP) comes from the reseller's state, the transaction,
            // customer, item code and presence. It keys both the ICMS rate lookup and the deferral
            // lookup further down.
            CFOP = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, ufRevenda, transacao, (long)codCliente, codFiscalNew, "P", "", posicaoFiscal, indicadorPresenca, null, null, 0);
            var aliquotaIcmsOperacao = funcoesGerais.BuscaAliquotaICMS(CFOP, empresa, revenda, dbTransaction);

            string gerConsiderarIcmRent = "";
            {
                var sqlSelGerCodFiscal = @" SELECT CALCULO_RENTABILIDADE CalcRent,
                                             CONSIDERAR_ICMS_RENT ConsiderarIcmsRent
                                        FROM PEC_PARAMETRO
                                       where EMPRESA = :empresa
                                         and REVENDA = :revenda";


                // This second read of PEC_PARAMETRO only needs CONSIDERAR_ICMS_RENT; a missing row
                // means "N".
                var objReturnGerCodFiscal = base.DbContext.Obter<SelPecaPaiParametro>(sqlSelGerCodFiscal, new { empresa, revenda }, dbTransaction);
                if (objReturnGerCodFiscal != null)
                {
                    gerConsiderarIcmRent = objReturnGerCodFiscal.ConsiderarIcmsRent.ToString();
                }
                else
                {
                    gerConsiderarIcmRent = "N";
                }
            }

            {
                // ICMS counts for operation type '1', and for type '3' only when the parameter
                // asks for it. Despite its name, aliquotaICMS holds an amount. Example: sale 200,
                // base 100 and rate 18 give 200 × 1.00 × 0.18 = 36.
                if (operacaoFiscal == '1' || ((gerConsiderarIcmRent == "S") && (operacaoFiscal == '3')))
                {
                    aliquotaICMS = venda * bC_ICM / 100.0000 * (aliquotaIcmsOperacao / 100.0000);
                }
                else
                {
                    aliquotaICMS = 0;
                }
            }
            #endregion

            #region [ Calcula PIS e COFINS ]

            var calcVPISOri = 0.00;
            var calcVPISNor = 0.00;
            // Both amounts stay 0 when the transaction type does not calculate PIS and COFINS, and
            // nothing else then adds them.
            if (calculaPisCofins == "S")
            {


                if (excluirICMS == "S")
                {
                    // calcVPISOri is the PIS amount and calcVPISNor is the COFINS amount, each on
                    // the sale minus ICMS. When excluirFCP is "S", FCP is also taken off, so
                    // valorFCP is read first.
                    if (excluirFCP == "S")
                        funcoesGerais.VeSeCalcICMSOperInter(codCliente.ToString(), CFOP.ToString(), origem, nroContato, (venda + valFrete), (valIpi), empresa, revenda, ref icmsRetidoFonte, ref IPINaBaseICMS, ref stFonte, ref reducao, ref basePIS, ref baseCOFINS, ref valorICMSPartDest, ref valorICMSPartRem, ref valorFCP, ref pctPisImporta, ref pctCofinsImporta, ref basePisSubstituto, ref baseCofinsSubstituto, ref agruparReducao, null, dbTransaction);
                    calcVPISOri = ((excluirFCP == "S") ? (venda - (aliquotaICMS + valorFCP)) : (venda - aliquotaICMS)) * (basePis / 100) * (dPctPisRevenda / 100);
                    calcVPISNor = ((excluirFCP == "S") ? (venda - (aliquotaICMS + valorFCP)) : (venda - aliquotaICMS)) * (baseCofins / 100) * (dPctCofinsRevenda / 100);
                }
                else
                {
                    // Example: sale 200, base 100, PIS 1.65 and COFINS 7.6 give 3.30 and 15.20.
                    calcVPISOri = (venda) * (basePis / 100) * (dPctPisRevenda / 100);
                    calcVPISNor = (venda) * (baseCofins / 100) * (dPctCofinsRevenda / 100);
                }
            }
            #endregion

            // The tax steps below run only when CalculaRentabilidades returns 2. Otherwise renta,
            // precoC and valorD stay as it set them.
            if (CalculaRentabilidades(codItem, codDepartamento, venda, ufCliente, ref renta, ref precoC, ref valorD, empresa, revenda, dbTransaction) == 2)
            {
                // The ICMS, PIS and COFINS amounts are added to the expenses, so the margin below
                // is net of them.
                valorD = valorD + aliquotaICMS + calcVPISOri + calcVPISNor;
                #region RENTABILIDADE DESEJADA
                // A null or zero desired margin skips the suggested price entirely, and
                // valorVendaNR is left unchanged.
                if ((rentabilidadeDesejada != null) && !((double)rentabilidadeDesejada).IsEqual(0))
                {
                    // Gross-up factor: 100 divided by one minus the sum of the PIS, COFINS, ICMS
                    // and margin shares. For example, PIS share 0.0165, COFINS 0.076, ICMS 0.18
                    // and margin 0.10 give 100 / (1 - 0.3725) ≈ 159.36.
                    var precoVendaNR = (1 / (1 - (((basePis / 100.0) * (dPctPisRevenda / 100.0)) + ((baseCofins / 100.0) * (dPctCofinsRevenda / 100.0)) + (aliquotaIcmsOperacao / 100 * (bC_ICM / 100.0)) + ((double?)rentabilidadeDesejada / 100.00)))) * 100;

                    // kv is the gross-up factor after RoundToFENLEMEX with -2; it is applied to
                    // cost as a percentage.
                    kv = FENLEMEXUtils.RoundToFENLEMEX((double)precoVendaNR, -2);

                    // Example: cost 50 with kv 159.36 gives a price of about 79.68, so taxes and
                    // the desired margin fit inside the price.
                    valorVendaNR = FENLEMEXUtils.RoundToFENLEMEX((precoC * kv) / 100, -2);
                }
                #endregion

                if (venda > 0)
                {
                    // Example: sale 200, cost 120 and expenses 50 leave 30. With ICMS-ST 0, that
                    // is 30 / 200 × 100 = 15%.
                    renta = venda - (precoC + valorD);

                    if (venda > 0)
                        renta = renta / (venda + valorICMSST) * 100.000;
                    else
                        renta = 0;

                    // The new calculation replaces renta, and it also replaces any valorVendaNR
                    // set by the desired-margin block.
                    if (novoCalcRent == "S")
                    {
                        // The tax total is rebuilt from zero on each call rather than added to the
                        // caller's value.
                        valorImpostoNC = 0;
                        double valorDifal = 0.0;
                        double valorFrete = 0.0;

                        #region NOVO CALCULO
                        string aliqDiferimentoICMBR = "N";
                        double valorDiferenca = 0.00;

                        #region Consulta Codigo Fiscal parar verificar Tributacao de Difereimento

                        {
                            var sqlSelCodFis = @" SELECT coalesce(ALIQUOTA_ICMS, 0) AliquotaIcms, 
                                                              coalesce(CALCULAICMS_NAOGRAVA_NANF, 'N') CalcIcmsNaoGravaNanf, 
                                                              coalesce(SOMA_ICMS_RETIDO_NOTA, 'N') SomaICMSNota,
                                                              coalesce(SOMA_ICMS_RETIDO_NOTA_DE, 'N') SomaICMSNotaDE,
                                                              coalesce(ALIQ_DIFERIMENTO_ICMS, 0) AliqDiferimentoICMS, 
                                                              coalesce(GRAVAR_ICMS_OPER_PROP, 'N') GravarICMSOper,
                                                              coalesce(CALC_ICMS_DIFER_NT201305, 'N') CalcICMSDiferNT201305
                                                         FROM FAT_CODFISCAL_OPERACAO
                                                        WHERE EMPRESA = :empresa
                                                          and REVENDA = :revenda
                                                          and CODFISCAL_OPERACAO = :mcFop";

                            // The lookup is keyed by the CFOP found earlier, not by the tax code,
                            // even though the parameter is named mcFop. Missing rows leave
                            // deferral off.
                            var objReturnCodFis = base.DbContext.Obter<SelPecaPaiCodFiscalOperacao>(sqlSelCodFis, new { empresa, revenda, mcFop = CFOP }, dbTransaction);
                            if (objReturnCodFis != null)
                            {
                                aliqDiferimentoICMS = objReturnCodFis.AliqDiferimentoICMS;
                                aliquotaIcms = objReturnCodFis.AliquotaIcms;
                                aliqDiferimentoICMBR = objReturnCodFis.CalcICMSDiferNT201305.ToString();
                            }

                            // Deferral needs the flag read from CALC_ICMS_DIFER_NT201305 and
                            // positive base, rate, amount and deferral percentage. Example: ICMS
                            // 36 with 50% deferral gives 18 deferred, and valorDifal keeps the
                            // remaining 18.
                            if ((aliqDiferimentoICMBR == "S") && (bC_ICM > 0) && (aliquotaIcms > 0) && (aliquotaICMS > 0) && (aliqDiferimentoICMS > 0))
                            {
                                valorDiferenca = FENLEMEXUtils.RoundToFENLEMEX((aliquotaICMS) * ((aliqDiferimentoICMS) / 100), -2);

                                valorDifal = (aliquotaICMS) - valorDiferenca;
                            }
                            // ICMS on freight uses the same base and rate as the sale. Example:
                            // freight 20, base 100, rate 18 give 3.60.
                            if ((bC_ICM > 0) && (aliquotaIcmsOperacao > 0) && (aliquotaICMS > 0) && (valFrete > 0))
                            {
                                valorFrete = ((valFrete) * ((bC_ICM) / 100) * ((aliquotaIcmsOperacao) / 100)).Trunca(2);
                            }

                            var codCliNew = codCliente.ToString();
                            var codFiscalO = CFOP.ToString();
                            // Called on the sale plus freight to fill the interstate shares for
                            // destination and origin and the FCP amount, by ref, for the tax total
                            // below.
                            funcoesGerais.VeSeCalcICMSOperInter(codCliNew, codFiscalO, origem, nroContato, (venda + valFrete), (valIpi), empresa, revenda, ref icmsRetidoFonte, ref IPINaBaseICMS, ref stFonte, ref reducao, ref basePIS, ref baseCOFINS, ref valorICMSPartDest, ref valorICMSPartRem, ref valorFCP, ref pctPisImporta, ref pctCofinsImporta, ref basePisSubstituto, ref baseCofinsSubstituto, ref agruparReducao, null, dbTransaction);

                            if (basePis > 0)
                            {
                                // PIS and COFINS on freight apply the rate to the whole freight,
                                // with no base reduction. The item's base only switches them on.
                                // Example: freight 20 at 1.65 gives 0.33.
                                valorPisFrete = FENLEMEXUtils.RoundToFENLEMEX((valFrete) * ((dPctPisRevenda) / 100), -2);
                            }

                            if (baseCofins > 0)
                            {
                                valorCofinsFrete = FENLEMEXUtils.RoundToFENLEMEX((valFrete) * ((dPctCofinsRevenda) / 100), -2);
                            }

                            // PIS and COFINS on the sale always enter the tax total; each flag
                            // below adds one more group only when it is "S".
                            valorImpostoNC = valorImpostoNC + (calcVPISOri + calcVPISNor);


                            if (somarICMS == "S")
                            {
                                valorImpostoNC = valorImpostoNC + ((aliquotaICMS) + (valorFrete));
                            }

                            if (somarICMSPartDestRem == "S")
                            {
                                valorImpostoNC = valorImpostoNC + (valorICMSPartDest) + (valorICMSPartRem);
                            }

                            if (somarICMSDifal_ICMSub == "S")
                            {
                                valorImpostoNC = valorImpostoNC + (valorICMSST) + (valorDifal);
                            }

                            if (somarPISCOFINSOut == "S")
                            {
                                valorImpostoNC = valorImpostoNC + (valorPisFrete) + (valorCofinsFrete);
                            }

                            // The sale value for the new margin always includes freight, and
                            // includes IPI only when the parameter asks for it.
                            if (somarIpiValorVenda == "S")
                            {
                                valorVendaNR = venda + (valIpi) + (valFrete);
                            }
                            else
                            {
                                valorVendaNR = venda + (valFrete);
                            }
                            valorImpostoNC = FENLEMEXUtils.RoundToFENLEMEX(valorImpostoNC, -2);
                            // The margin is the share of the net sale left after cost. Example:
                            // sale 220, taxes 60 and cost 120 give (1 − 120/160) × 100 = 25%.
                            renta = (1.00 - (precoC / (valorVendaNR - valorImpostoNC))) * 100;
                        }

                        #endregion

                        #endregion
                    }
                }

            }
        }
    }
}
