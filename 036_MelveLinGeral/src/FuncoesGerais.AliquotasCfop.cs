/*
 * Resolves tax percentages for billing: income-tax withholding rates by client and product type,
 * the ICMS amount of a stock item, CFOP attributes, profit margins by CFOP and NCM, and the
 * mapping from an original taxation code or an XML CST to a taxation code or CFOP. Static methods
 * build SQL strings by interpolation through Conexao.GetInstance() and pass text values through
 * EscapaSql. Instance methods use DbContext with named parameters and an optional transaction.
 * CalculaIcmsItem chains the others: it reads the item, maps its taxation code with
 * RetornaCodTributacao, picks a CFOP, reads that CFOP's rates with BuscaValoresCodFiscalOperacao,
 * then applies one of three formulas.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Retorna a Aliquota do IR associada ao cliente
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="cliente"></param>
        /// <param name="tipo"></param>
        /// <returns></returns>
        public static decimal BuscaAliquotaIR(int empresa, int revenda, int cliente, char tipo)
        {
            // The product-type letter picks which client column holds the rate. Each column is
            // wrapped in COALESCE, so a null reads as 0. An unknown letter selects the literal 0,
            // so the client step always falls through to the fallbacks below.
            string CampoPctIr = "";
            switch (tipo)
            {
                case 'A':
                    CampoPctIr = " COALESCE(PCT_IR_ACESSORIO,0) ";
                    break;
                case 'C':
                    CampoPctIr = " COALESCE(PCT_IR_COMBUSTIVEL,0) ";
                    break;
                case 'L':
                    CampoPctIr = " COALESCE(PCT_IR_LUBRIFICANTES,0) ";
                    break;
                case 'O':
                    CampoPctIr = " COALESCE(PCT_IR_OUTROS,0) ";
                    break;
                case 'P':
                    CampoPctIr = " COALESCE(PCT_IR_PECA,0) ";
                    break;
                case 'S':
                    CampoPctIr = " COALESCE(PCT_IR_SERVICO,0) ";
                    break;
                case 'V':
                    CampoPctIr = " COALESCE(PCT_IR_VEICULO,0) ";
                    break;
                default:
                    CampoPctIr = "0";
                    break;
            }
            // Reads the client's withholding flag and the chosen rate in one row. RETER_IR is not
            // coalesced, so a null flag fails the check below.
            string aux = $@"select RETER_IR as ReterIR,
                           {CampoPctIr} as Valor   
                    from FAT_CLIENTE where CLIENTE = {cliente}";
            var IRAuxiliar = Conexao.GetInstance().Obter<IRModelAuxiliar>(aux, false);

            // The client's own rate wins only when withholding is flagged 'S' and the rate is
            // non-zero. For example, tipo 'P' with RETER_IR 'S' and PCT_IR_PECA 1.5 returns 1.5
            // without reading GER_REVENDA.
            if (IRAuxiliar != default && IRAuxiliar.ReterIR != default && IRAuxiliar.ReterIR.Value == 'S'
                                      && IRAuxiliar.Valor != default && IRAuxiliar.Valor.Value != decimal.Zero)
            {
                return IRAuxiliar.Valor.Value;
            }

            // Every type other than services falls back to the branch's single parts rate. A null
            // or zero there ends at the final return of zero.
            if (tipo != 'S')
            {
                var ir = Conexao.GetInstance().GetScalar<decimal?>($@"select PCT_IR_PECAS from GER_REVENDA 
                        where EMPRESA = {empresa} and REVENDA = {revenda}", typeof(decimal)) ?? decimal.Zero;

                if (ir != decimal.Zero)
                {
                    return ir;
                }

            }
            else
            {
                // Services default to the branch's PCT_IR column. The government-services column
                // is used only for a public-body client whose delivery or billing state differs
                // from the branch state.
                char EhOrgaoPublico = 'N';
                string comandoSQL = "select PCT_IR from GER_REVENDA ";

                // ENDERECO_MALA = 1 selects the delivery state; otherwise the billing state is
                // used. The join with FAT_PESSOA_JURIDICA means a client with no legal-entity row
                // yields no model and keeps the default 'N'.
                aux = $@"select JUR.EH_ORGAO_PUBLICO as EhOrgaoPublico,
                              case WHEN cli.ENDERECO_MALA = 1 then CLI.UF_ENTREGA
                                   else CLI.UF_COBRANCA
                              end UfEntrega
                         from FAT_CLIENTE CLI , FAT_PESSOA_JURIDICA JUR
                        where CLI.CLIENTE = {cliente}
                          and CLI.CLIENTE = JUR.CLIENTE";
                var ufCategoriaModel = Conexao.GetInstance().Obter<UfCategoriaModel>(aux, true);
                if (ufCategoriaModel != null)
                {
                    // Public bodies in the same state keep 'N' and so get the ordinary service
                    // rate. A null flag from the query also counts as 'N'.
                    if (GerRevendaModulo.GetUF(empresa, revenda) != ufCategoriaModel.UfEntrega)
                    {
                        EhOrgaoPublico = ufCategoriaModel.EhOrgaoPublico ?? 'N';
                    }
                }

                if (EhOrgaoPublico == 'S')
                {
                    comandoSQL = "select PCT_IR_SERVICOS_GOVERNO from GER_REVENDA ";
                }

                // The service path always returns here, with zero when the branch column is null.
                // So the final return below is reached only by non-service types.
                return Conexao.GetInstance().GetScalar<decimal?>($@"{comandoSQL}
                        where EMPRESA = {empresa} and REVENDA = {revenda}", typeof(decimal)) ?? decimal.Zero;
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Retorna o valor do ICMS. Caso tribute, retorna (precoVenda - DescontoAplicado) * (ref_codigo_fiscal.pct_icm_presumido / 100)) * aliquota de icms
        /// </summary>
        public static double CalculaIcmsItem(int codigoitem, int codigoCliente, string tipoTransacao, decimal valorLiquido, string mensagem, int empresa, int revenda, int indicadorPresenca = 0)
        {
            // codigoTributacaoS keeps the item's original taxation code for the CFOP lookup.
            // codigoTributacao holds the code mapped for the client's state, category and
            // transaction, and drives the fiscal-reference lookup.
            var codigoTributacao = 0;
            var codigoTributacaoS = 0;
            double basePisPs = 0;
            double baseCofinsPs = 0;
            var aliquotasPisCONFINS = GerRevendaModulo.BuscaAliquotasPisCofins(empresa, revenda);

            // Reads the item's PIS and COFINS base percentages and its fiscal position (NCM)
            // together with its original taxation code.
            string aux = $@"select CODIGO_TRIBUTACAO_S CodigoTributacaoS, BASE_PIS BasePis, BASE_COFINS BaseCofins, POSICAO_FISCAL PosicaoFiscal from PEC_ITEM_ESTOQUE
                        where EMPRESA = {empresa} and ITEM_ESTOQUE = {codigoitem}";

            CodigoTributacaoPecaModel pecItemEstoque = Conexao.GetInstance().Obter<CodigoTributacaoPecaModel>(aux, false);

            codigoTributacaoS = pecItemEstoque.CodigoTributacaoS;
            codigoTributacao = RetornaCodTributacao(empresa, revenda, tipoTransacao, pecItemEstoque.CodigoTributacaoS, codigoCliente);

            //NORDESTE tem que pegar os percentuais da tabela GER_REVENDA
            if (GerRevendaModulo.UtilizaSuframaNordeste(empresa, revenda))
            {
                // Both bases must be positive, or neither tax is added. Example: valorLiquido
                // 1000, BasePis 100 and PctPis 1.65 give 1000 * 100 / 100 = 1000, then 1000 * 1.65
                // / 100 = 16.50, each step passed through RoundToCNP with -2. These amounts are
                // added only in the ordinary formula at the end.
                if (pecItemEstoque.BasePis > 0 && pecItemEstoque.BaseCofins > 0)
                {
                    basePisPs = CNPUtils.RoundToCNP(CNPUtils.RoundToCNP(Convert.ToDouble(valorLiquido) * (pecItemEstoque.BasePis ?? 0) / 100, -2) * aliquotasPisCONFINS.PctPis / 100, -2);
                    baseCofinsPs = CNPUtils.RoundToCNP(CNPUtils.RoundToCNP(Convert.ToDouble(valorLiquido) * (pecItemEstoque.BaseCofins ?? 0) / 100, -2) * aliquotasPisCONFINS.PctCofins / 100, -2);
                }
            }

            // A missing fiscal reference is replaced by an empty model, so the method continues
            // with its defaults. pct_icm_ruf starts as the reference's ICMS base percentage.
            var ref_codigo_fiscal = GerCodigoTributacaoModulo.GetGerCodigoTributacao(empresa, codigoTributacao, true) ?? new GerCodigoTributacaoModel();
            decimal pct_icm_ruf = ref_codigo_fiscal.BaseICM;
            int codigoCFO = 0;

            double totalIcms = 0;
            double aliquotaIcmsGov = 0;

            // ICMS is computed only in three cases: an own-operation reference (OperacaoFiscal
            // "1") without substitution, a branch using the northeast Suframa rule, or a branch
            // that flags ICMS as exempted (desonerado). Any other case returns 0.
            if ((ref_codigo_fiscal.OperacaoFiscal == "1" && ref_codigo_fiscal.Substituicao != "S") || GerRevendaModulo.UtilizaSuframaNordeste(empresa, revenda) || aliquotasPisCONFINS.IcmsDesonerado.Value == 'S')
            {
                // The CFOP is chosen from the client's state, the transaction, the item's original
                // taxation code and its NCM, with "P" as the item kind. A negative result means no
                // fiscal operation matched, and the calculation stops with an error rather than
                // returning 0.
                codigoCFO = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente), tipoTransacao, codigoCliente, codigoTributacaoS, "P", "", pecItemEstoque.PosicaoFiscal, indicadorPresenca);

                if (codigoCFO < 0)
                {
                    throw new BeltaroException("Não foram encontradas operações fiscais para esta situação. \r\n\r\nA referência deve ser cadastrada em [Faturamento - Cadastros - Referência Código Fiscal Operação] ou [Faturamento - Cadastros - Ref. NCM x Cód. Trib x CFOP]. Não irá calcular o valor do ICMS!", "", null, 412, "", null);
                }

                // Only for clients in RJ, the extra rate stored per CFOP and state is read. It is
                // used solely in the exempted formula, where it is added to the CFOP's ICMS rate.
                if (GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente) == "RJ")
                {
                    aux = string.Format(@"select ALIQ_ICMS_COMB_POBRE from FAT_CFOP_UF where EMPRESA = {0} and REVENDA = {1}
                             and CODFISCAL_OPERACAO = {2} and UF = '{3}'", empresa, revenda, codigoCFO, GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente));
                    aliquotaIcmsGov = Conexao.GetInstance().GetScalar<double?>(aux, typeof(double)) ?? 0;
                }

                CodigoFiscalOperacaoModel dadosCFO = BuscaValoresCodFiscalOperacao(empresa, revenda, codigoCFO);
                // By operator precedence this reads (rate > 0 and (anticipation or substitution
                // retained)) or (Suframa northeast and rate > 0). A zero ICMS rate on the CFOP
                // therefore always returns 0.
                if (dadosCFO.AliquotaIcms > 0 && (dadosCFO.Antecipacao == 'S' || dadosCFO.IcmsRetidoSubst == 'S') || (GerRevendaModulo.UtilizaSuframaNordeste(empresa, revenda) && dadosCFO.AliquotaIcms > 0))
                {
                    // For exempted ICMS the amount is grossed up from the net value, and the
                    // PIS/COFINS amounts are not added. A CST other than 30, 40, 20 or 70 leaves
                    // totalIcms at 0.
                    if (aliquotasPisCONFINS.IcmsDesonerado.Value == 'S')
                    {
                        dadosCFO.AliquotaIcms = dadosCFO.AliquotaIcms + aliquotaIcmsGov;

                        if (ref_codigo_fiscal.CodigoCST == "030" || ref_codigo_fiscal.CodigoCST == "30" || ref_codigo_fiscal.CodigoCST == "040" || ref_codigo_fiscal.CodigoCST == "40")
                        {
                            // Gross-up for CST 30/40: a net of 820 at a rate of 18 gives 820 / (1
                            // - 0.18) = 1000, and 1000 * 0.18 = 180.
                            totalIcms = CNPUtils.RoundToCNP(Convert.ToDouble(valorLiquido) / (1 - (dadosCFO.AliquotaIcms / 100)) * (dadosCFO.AliquotaIcms / 100), -2);
                        }
                        else if (ref_codigo_fiscal.CodigoCST == "020" || ref_codigo_fiscal.CodigoCST == "20" || ref_codigo_fiscal.CodigoCST == "070" || ref_codigo_fiscal.CodigoCST == "70")
                        {
                            // A positive reduction percentage replaces the base percentage;
                            // otherwise the reference's base percentage stays in pct_icm_ruf.
                            if (ref_codigo_fiscal.PercRedBaseICM > decimal.Zero)
                            {
                                pct_icm_ruf = ref_codigo_fiscal.PercRedBaseICM;
                            }
                            // For CST 20/70: net 1000, rate 20 and pct_icm_ruf 50 give 1000 * (1 -
                            // 0.20 * 0.50) / (1 - 0.20) - 1000 = 1000 * 0.9 / 0.8 - 1000 = 125.
                            totalIcms = CNPUtils.RoundToCNP(Convert.ToDouble(valorLiquido) * (1 - (dadosCFO.AliquotaIcms / 100) * (1 - Convert.ToDouble(pct_icm_ruf) / 100)) / (1 - dadosCFO.AliquotaIcms / 100)
                                - Convert.ToDouble(valorLiquido), -2);
                        }
                        return CNPUtils.RoundToCNP(totalIcms, -2);
                    }
                    // Ordinary formula: the net value scaled by the base percentage, times the
                    // CFOP rate. Example: net 1000, base 100 and rate 18 give 1000, then 180. With
                    // the Suframa example above, 180 + 16.50 + the COFINS amount is returned.
                    totalIcms = CNPUtils.RoundToCNP(CNPUtils.RoundToCNP(Convert.ToDouble(valorLiquido) * Convert.ToDouble(pct_icm_ruf) / 100, -2) * (dadosCFO.AliquotaIcms / 100), -2);
                    return CNPUtils.RoundToCNP(totalIcms, -2) + basePisPs + baseCofinsPs;
                }
            }
            return 0;
        }

        /// <summary>
        /// Retorna uma Tabela com os resultados do select de "ValoresCodFiscalOperacao".
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="codigoCFO"></param>
        /// <returns></returns>
        public static CodigoFiscalOperacaoModel BuscaValoresCodFiscalOperacao(int empresa, int revenda, int codigoCFO)
        {
            // Reads the ICMS-related flags and rates of one CFOP for the company and branch.
            string comando = $@"select SOMA_ICMS_RETIDO_NOTA as SomaIcmsRetidoNota,
                                ICMS_RETIDO as IcmsRetido, 
                        SOMA_ICMS_RETIDO_NOTA_DE as SomaIcmsRetidoNotaDe, 
                        SOMA_ICMS_RETIDO_NOTA_PF as SomaIcmsRetidoNotaPf,
                                CALCULAR_ICMS_ST_BRUTO as CalcularIcmsStBruto,
                                PCT_FECOP as PctFecop, 
                                ALIQUOTA_ICMS as AliquotaIcms,
                                ANTECIPACAO as Antecipacao, 
                                ICMS_RETIDO_SUBST as IcmsRetidoSubst
                           from FAT_CODFISCAL_OPERACAO 
                        where EMPRESA = {empresa} and REVENDA = {revenda} and CODFISCAL_OPERACAO = {codigoCFO} ";
            var codigofiscaloperacao = Conexao.GetInstance().Obter<CodigoFiscalOperacaoModel>(comando, true);

            // The log call is not awaited, so the model is returned without waiting for the write.
            // The logged JSON holds the query keys and the row that was read.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = "FG.BuscaCFOP: " +
                            Newtonsoft.Json.JsonConvert.SerializeObject(new { ParametroConsulta = new { empresa, revenda, codigoCFO }, Retorno = codigofiscaloperacao }),
                Processo = EnumListaProcessos.Faturamento,
                Operacao = 2
            });
            return codigofiscaloperacao;
        }

        /// <summary>
        /// Metodo criado para buscar a margem de lucro do cfop do 
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="codigoCliente"></param>
        /// <param name="codigoTributacaoCFO"></param>
        /// <param name="tipoTransacao"></param>
        /// <param name="NCMPosicaoFiscal"></param>
        /// <returns></returns>
        public static double BuscaPercentualMargemLucro(int empresa, int revenda, int codigoCliente, int codigoTributacaoCFO, string tipoTransacao, string ufRevenda, string NCMPosicaoFiscal = "", char? itemOriginal = 'S')
        {
            // Resolves the margin in layers: the CFOP reference margin first, then, when an NCM is
            // given, an NCM-based margin that replaces it.
            string UF = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);
            int categoria = GerRetornaCodigoFiscalDeOperacao.AchaCategoriaDoCliente(codigoCliente);

            // A client without a known state falls back to the branch state passed by the caller.
            UF = UF ?? ufRevenda;

            double percentualMargemLucro = 0;

            // A null result (no row or a null column) leaves the margin at 0. Matching uses
            // CODIGO_TRIBUTACAO_ORI, the item's original taxation code.
            double? percentualMargemLucroCfop = Conexao.GetInstance().GetScalar<double?>($@"Select PCT_MARGEM_LUCRO_CFOP
            from FAT_REF_CODIGO_FISCAL
            where EMPRESA = {empresa}
            and REVENDA = {revenda}
            and CATEGORIA = {categoria}
            and CODIGO_TRIBUTACAO_ORI = {codigoTributacaoCFO}
            and TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
            and UF = '{EscapaSql(UF)}'", typeof(double));

            if (percentualMargemLucroCfop.HasValue)
            {
                percentualMargemLucro = percentualMargemLucroCfop.Value;
            }

            // Only the empty string skips the NCM step. Any other value must parse as an integer,
            // or long.Parse throws.
            if (NCMPosicaoFiscal != "")
            {
                long ncmPosicaoFiscal = long.Parse(NCMPosicaoFiscal, NumberStyles.Integer, CultureInfo.InvariantCulture);
                var margemNCM = $@"SELECT PCT_MARGEM_LUCRO_NCM PctMargemLucroNcm, PCT_MARGEM_LUCRO_NCM_PARALELO PctMargemLucroNcmParalelo
                     FROM FAT_REF_NCM_COD_TRIB
                     WHERE EMPRESA = {empresa}
                      AND REVENDA = {revenda}
                      AND {ncmPosicaoFiscal.ToString(CultureInfo.InvariantCulture)} between NCM_INICIAL  AND NCM_FINAL
                      AND TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                      AND UF = '{EscapaSql(UF)}'
                      AND CATEGORIA = {categoria}
                      AND COD_TRIBUTACAO_ORI = {codigoTributacaoCFO}";
                var percentualMargemLucroNCM = Conexao.GetInstance().Obter<FatAuxRefNCMModel>(margemNCM, false);

                // A non-original item (itemOriginal anything but 'S', including null) takes the
                // parallel margin when it is positive. Otherwise the normal NCM margin is used
                // when it is positive.
                if (itemOriginal != 'S' && percentualMargemLucroNCM != null && percentualMargemLucroNCM.PctMargemLucroNcmParalelo > 0)
                {
                    percentualMargemLucro = percentualMargemLucroNCM.PctMargemLucroNcmParalelo.Value;
                }
                else if (percentualMargemLucroNCM != null && percentualMargemLucroNCM.PctMargemLucroNcm > 0)
                {
                    percentualMargemLucro = percentualMargemLucroNCM.PctMargemLucroNcm.Value;
                }
                else
                {
                    // When no positive NCM-range margin exists, the state's NCM table value
                    // replaces the result outright, even when it is 0. Example: a CFOP margin of
                    // 40 with no NCM row and no NBS value returns 0.
                    margemNCM = $@"select PCT_MARGEM_LUCRO_NCM 
                      from FAT_IMPOSTO_NCM_NBS
                      where UF = '{EscapaSql(UF)}'
                      and TABELA_NCM_NBS = 0
                      and CODIGO_NCM_NBS = {ncmPosicaoFiscal.ToString(CultureInfo.InvariantCulture)}";
                    var valor = Conexao.GetInstance().GetScalar<double?>(margemNCM, typeof(double));
                    percentualMargemLucro = valor ?? 0;
                }
            }

            return percentualMargemLucro;
        }

        /// <summary>
        /// Decimal variant of the margin lookup that reads the client's delivery state and category
        /// itself. Unlike BuscaPercentualMargemLucro, it keeps the CFOP margin when no NCM-specific
        /// value is positive, and it logs its inputs and result.
        /// </summary>
        public static decimal BuscaPercMargemLucro(int empresa, int revenda, int cliente, int codTributacao, string tipoTransacao, string uf, long? ncm = null, string itemOriginal = "S")
        {
            string UFCliente = uf;
            int Categoria = 0;
            decimal pct_margem_lucro = 0;

            // A client row without a delivery state keeps the caller's uf. With no client row at
            // all, no CFOP margin is read, and the NCM queries use category 0 and the caller's uf.
            string comando = $@" Select UF_ENTREGA as UfEntrega,
                                 COALESCE(CATEGORIA, 0) CATEGORIA
                            from FAT_CLIENTE
                           where CLIENTE = {cliente} ";
            UfCategoriaModel ufCategoria = Conexao.GetInstance().Obter<UfCategoriaModel>(comando, true);

            if (ufCategoria != default)
            {
                if (!String.IsNullOrEmpty(ufCategoria.UfEntrega)) UFCliente = ufCategoria.UfEntrega;
                Categoria = ufCategoria.Categoria ?? 0;

                // UtilizaNovaRefCTCFOP returns true, so the lookup by CODIGO_TRIBUTACAO_ORI is the
                // one that runs. The other query matches CODIGO_TRIBUTACAO and takes the MAX over
                // several rows.
                if (UtilizaNovaRefCTCFOP())
                {
                    comando = $@"Select PCT_MARGEM_LUCRO_CFOP 
                       from FAT_REF_CODIGO_FISCAL
                      where EMPRESA = {empresa}
                        and REVENDA = {revenda}
                        and CATEGORIA = {Categoria}
                        and CODIGO_TRIBUTACAO_ORI = {codTributacao}
                        and TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                        and UF = '{EscapaSql(UFCliente)}'";
                }
                else
                {
                    comando = $@"Select MAX(PCT_MARGEM_LUCRO_CFOP) PCT_MARGEM_LUCRO_CFOP
                       from FAT_REF_CODIGO_FISCAL
                      where EMPRESA = {empresa}
                        and REVENDA = {revenda}
                        and CATEGORIA = {Categoria}
                        and CODIGO_TRIBUTACAO = {codTributacao}
                        and TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                        and UF = '{EscapaSql(UFCliente)}'";
                }

                //Busca a margem do CFOP
                object margemLucroCfop = Conexao.GetInstance().GetScalar<object>(comando);

                // A missing row or null column comes back as null or DBNull, and either leaves the
                // margin at 0.
                if (margemLucroCfop != null && margemLucroCfop != DBNull.Value)
                    pct_margem_lucro = Convert.ToDecimal(margemLucroCfop);
            }

            //Busca a margem da NCM
            if (ncm != null)
            {
                comando = $@"SELECT PCT_MARGEM_LUCRO_NCM PctMargemLucroNcm,
                                PCT_MARGEM_LUCRO_NCM_PARALELO PctMargemLucroNcmParalelo
                           FROM FAT_REF_NCM_COD_TRIB
                          WHERE EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND {ncm} between NCM_INICIAL  AND NCM_FINAL
                            AND TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}'
                            AND UF = '{EscapaSql(UFCliente)}'
                            AND CATEGORIA = {Categoria}
                            AND COD_TRIBUTACAO_ORI = {codTributacao} ";
                PctMargemDeLucroModel calculoMargemNCM = Conexao.GetInstance().Obter<PctMargemDeLucroModel>(comando, false);
                if (calculoMargemNCM != null)
                {
                    // Within a found NCM-range row, the normal margin overrides the CFOP margin
                    // when positive. The parallel margin, checked afterwards, overrides both for
                    // non-original items. Zero or null values leave the earlier result.
                    if (calculoMargemNCM.PctMargemLucroNcm.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                    {
                        pct_margem_lucro = calculoMargemNCM.PctMargemLucroNcm.Value;
                    }

                    //Se não for item original deve pegar a margem paralela 
                    if (itemOriginal != "S")
                    {
                        if (calculoMargemNCM.PctMargemLucroNcmParalelo.GetValueOrDefault(decimal.Zero) > decimal.Zero)
                        {
                            pct_margem_lucro = calculoMargemNCM.PctMargemLucroNcmParalelo.Value;
                        }
                    }
                }
                else
                {
                    // Without an NCM-range row, the state's NCM table applies only when positive.
                    // So a CFOP margin of 40 survives a missing or zero NCM value here.
                    comando = $@"select PCT_MARGEM_LUCRO_NCM
                      from FAT_IMPOSTO_NCM_NBS
                      where UF = '{EscapaSql(UFCliente)}'
                      and TABELA_NCM_NBS = 0
                      and CODIGO_NCM_NBS = {ncm} ";

                    decimal pctncm = Conexao.GetInstance().GetScalar<decimal?>(comando, typeof(decimal)).GetValueOrDefault(decimal.Zero);
                    if (pctncm > decimal.Zero)
                    {
                        pct_margem_lucro = pctncm;
                    }
                }
            }

            // Logged without awaiting and after all overrides, so the record shows the final
            // margin.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = "FuncoesGerais.BuscaPercMargemLucro: " +
                            Newtonsoft.Json.JsonConvert.SerializeObject(new
                            {
                                ParametroConsulta = new { empresa, revenda, cliente, codTributacao, tipoTransacao, uf, ncm, itemOriginal },
                                Retorno = pct_margem_lucro
                            }),
                Processo = EnumListaProcessos.Faturamento,
                Operacao = 2
            });

            return pct_margem_lucro;
        }

        /// <summary>
        /// Chooses between the two CFOP margin queries in BuscaPercMargemLucro. It returns true,
        /// which selects the original-taxation-code query.
        /// </summary>
        public static bool UtilizaNovaRefCTCFOP()
        {
            return true;
        }

        /// <summary>
        /// Reads the ICMS rate of one CFOP with bound parameters, optionally inside the caller's
        /// transaction. No row or a null column yields 0.
        /// </summary>
        public double BuscaAliquotaICMS(int pCFop, int empresa, int revenda, IDbTransaction dbTransaction=null)
        {
            var sql = $@" SELECT ALIQUOTA_ICMS
                                     FROM FAT_CODFISCAL_OPERACAO
                                    where EMPRESA = :empresa
                                      and REVENDA = :revenda
                                      and CODFISCAL_OPERACAO = :pCFop";
            return DbContext.ObterScalar<double?>(sql,new {empresa , revenda , pCFop } ,dbTransaction).GetValueOrDefault();
        }

        /// <summary>
        /// Finds the CFOP for an imported XML ICMS group in three steps. First it gets the taxation
        /// codes for the CST, then the CFOPs referenced for those codes under the transaction,
        /// state and category, then the one whose ICMS rate equals the XML rate. Either empty
        /// intermediate list throws a request-parameter error instead of returning.
        /// </summary>
        public int  ObterCFOPorDadosDoGrupoICMSDeArquivoXML(int empresa, int revenda, string tipoTransacao, string ufEntrega, string cst, double? aliquotaICMS, int? categoria, System.Data.Common.DbTransaction transaction = null)
        {
            var listaCodigoTributacao = this.VerificarSeExisteCodTributacao(empresa, cst, null, transaction);
            if (listaCodigoTributacao.Count <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("[Erro belrorix0002] Nenhum código tributação encontrado em [MelveLin Web -> Configuração -> Cadastros -> Códigos Tributação] para o CST [{0}] do XML.", cst));
            }

            var listaCodRefCodFiscal = this.VerificarSeExisteRefCodFiscal(empresa, revenda, tipoTransacao, ufEntrega, categoria, listaCodigoTributacao, transaction);
            if (listaCodRefCodFiscal.Count <= 0)
            {
                // A null rate converts to 0, so the message shows 0.00 in that case.
                var aliquotaICMSFormatada = Convert.ToDouble(aliquotaICMS);
                throw new BeltaroParametrosRequestInvalidos(string.Format("[Erro belrorix0002] Nenhum código tributação encontrado em [MelveLin Web -> Configuração -> Cadastros -> Códigos Tributação] para o CST [{0}] do XML.", $"{aliquotaICMSFormatada:0.00}"));
            }

            // The IN list is built from integers read from the database, so it holds only digits
            // and commas. The count check above keeps it from being empty.
            var listaCodRefCodFiscalFormatada = string.Join(",", listaCodRefCodFiscal.Select(x => x.ToString()));

            var aux = "SELECT\n" +
                      "                             fco.CODFISCAL_OPERACAO\n" +
                      "                         FROM\n" +
                      "                             FAT_CODFISCAL_OPERACAO fco\n" +
                      "                         WHERE\n" +
                      "                             fco.CODFISCAL_OPERACAO IN (" + listaCodRefCodFiscalFormatada + ")\n" +
                      "                             AND fco.ALIQUOTA_ICMS = :aliquotaICMS\n" +
                      "                             AND fco.EMPRESA = :empresa\n" +
                      "                             AND fco.REVENDA = :revenda";
              return this.DbContext.ObterScalar<int>(aux, new {empresa, revenda, aliquotaICMS  }, transaction);
        }

        /// <summary>
        /// Same three-step CFOP search as for the XML group, except that the CST is split into
        /// origin and code, and an empty step returns 0 instead of throwing.
        /// </summary>
        public int ObterCfoViaIcmsNotaFiscal(int empresa, int revenda, string tipoTransacao, string ufEntrega, string cst, double? aliquotaICMS, int? categoria, System.Data.Common.DbTransaction transaction = null)
        {
            // The last two characters are the CST and the first is the origin: "040" gives CST
            // "40" and origin "0". The length expression always evaluates to 2, so a CST shorter
            // than two characters throws.
            var listaCodigoTributacao = this.VerificarSeExisteCodTributacao(empresa, cst.Substring(cst.Length -2, cst.Length - (cst.Length - 2)), cst.Substring(0, 1), transaction);
            if (listaCodigoTributacao.Count <= 0)
            {
                return 0;
            }

            var listaCodRefCodFiscal = this.VerificarSeExisteRefCodFiscal(empresa, revenda, tipoTransacao, ufEntrega, categoria, listaCodigoTributacao, transaction);
            if (listaCodRefCodFiscal.Count <= 0)
            {
                return 0;
            }

            var listaCodRefCodFiscalFormatada = string.Join(",", listaCodRefCodFiscal.Select(x => x.ToString()));

            var aux = "SELECT\n" +
                      "                             fco.CODFISCAL_OPERACAO\n" +
                      "                         FROM\n" +
                      "                             FAT_CODFISCAL_OPERACAO fco\n" +
                      "                         WHERE\n" +
                      "                             fco.CODFISCAL_OPERACAO IN (" + listaCodRefCodFiscalFormatada + ")\n" +
                      "                             AND fco.ALIQUOTA_ICMS = :aliquotaICMS\n" +
                      "                             AND fco.EMPRESA = :empresa\n" +
                      "                             AND fco.REVENDA = :revenda";
            return this.DbContext.ObterScalar<int>(aux, new { empresa, revenda, aliquotaICMS }, transaction);
        }

        /// <summary>
        /// Lists the taxation codes whose CST matches, narrowed by origin only when an origin is
        /// given. The list is empty when nothing matches.
        /// </summary>
        public List<int> VerificarSeExisteCodTributacao(int empresa, string cst, string origem = null, System.Data.Common.DbTransaction transaction = null) 
        {
            string aux;
            if (!string.IsNullOrEmpty(origem))
            {
                aux = "SELECT CODIGO_TRIBUTACAO FROM GER_CODIGO_TRIBUTACAO WHERE CODIGO_CST = :cst AND EMPRESA = :empresa AND ORIGEM = :origem";
                return this.DbContext.ObterListaScalar<int>(aux, new {empresa, cst, origem}, transaction);
            }
            aux = "SELECT CODIGO_TRIBUTACAO FROM GER_CODIGO_TRIBUTACAO WHERE CODIGO_CST = :cst AND EMPRESA = :empresa";
            return this.DbContext.ObterListaScalar<int>(aux, new { empresa, cst }, transaction);

           
        }
        /// <summary>
        /// Returns the CFOPs referenced for any of the given taxation codes under the transaction
        /// type, state and category. The IN list is concatenated, and both callers pass it only
        /// after checking it is non-empty.
        /// </summary>
        public List<int> VerificarSeExisteRefCodFiscal(int empresa, int revenda, string tipoTransacao, string ufEntrega, int? categoria, List<int> listaCodigosDeTributacao, System.Data.Common.DbTransaction transaction = null)
        {
            var listaFormatada = string.Join(",", listaCodigosDeTributacao.Select(x => x.ToString()));

            var aux = "SELECT\n" +
                      "                               frcf.CODFISCAL_OPERACAO\n" +
                      "                           FROM\n" +
                      "                               FAT_REF_CODIGO_FISCAL frcf\n" +
                      "                           WHERE\n" +
                      "                               frcf.CODIGO_TRIBUTACAO IN (" + listaFormatada + ")\n" +
                      "                               AND frcf.EMPRESA = :empresa\n" +
                      "                               AND frcf.REVENDA = :revenda\n" +
                      "                               AND frcf.TIPO_TRANSACAO = :tipoTransacao\n" +
                      "                               AND frcf.UF = :ufEntrega\n" +
                      "                               AND frcf.CATEGORIA = :categoria";

            return this.DbContext.ObterListaScalar<int>(aux, new {empresa, revenda, tipoTransacao, ufEntrega, categoria}, transaction);
        }

        /// <summary>
        /// Retorna o codigo de tributacao cadastrado em FAT_REF_CODIGO_FISCAL para o codigo de tributacao original do item
        /// </summary>
        public static int RetornaCodTributacao(int empresa, int revenda, string tipoTransacao, int codigoTributacaoS, int codigoCliente)
        {
            // Maps an item's original taxation code to the code configured for the client's
            // delivery state, category and transaction. A missing client searches with an empty
            // state and category 0.
            string UFCliente = "";
            int Categoria = 0;

            string comando = $@"SELECT UF_ENTREGA as UfEntrega, CATEGORIA as Categoria FROM FAT_CLIENTE where CLIENTE = {codigoCliente}";
            UfCategoriaModel ufCategoria = Conexao.GetInstance().Obter<UfCategoriaModel>(comando, true);
            if (ufCategoria != default)
            {
                UFCliente = ufCategoria.UfEntrega ?? "";
                Categoria = ufCategoria.Categoria ?? 0;
            }

            // Unlike BuscaPercMargemLucro, a null delivery state here is not replaced by a branch
            // or caller state.
            comando = $@"SELECT CODIGO_TRIBUTACAO FROM FAT_REF_CODIGO_FISCAL WHERE EMPRESA = {empresa}
            and REVENDA = {revenda} AND TIPO_TRANSACAO = '{EscapaSql(tipoTransacao)}' AND UF = '{EscapaSql(UFCliente)}' AND CATEGORIA = {Categoria}
            AND CODIGO_TRIBUTACAO_ORI = {codigoTributacaoS}";
            return Conexao.GetInstance().GetScalar<int>(comando);
        }

        /// <summary>
        /// Reads the entry taxation code stored for a stock item in a service order's
        /// extra-taxation rows. Each filter whose argument is zero or negative is left out of the
        /// WHERE clause.
        /// </summary>
        public string RetornaCodTributBitribOS(int empresa, int revenda, int itemEstoque, int nroOs, int nroSolicitacao, int nroLancamento, long contato)
        {
            // Without an order number or contact, the two tables are related only by company and
            // branch.
            string aux = @"Select POM.CODTRIBUTACAO_ITEM_E 
                 from OFI_PECA_OS OPO, OFI_PECA_OS_MAISTRIB POM 
                 where OPO.EMPRESA = :empresa
                   and OPO.REVENDA = :revenda
                   and OPO.ITEM_ESTOQUE = :itemEstoque
                   and POM.EMPRESA = OPO.EMPRESA 
                   and POM.REVENDA = OPO.REVENDA ";
            if (nroOs > 0)
                aux += @"and OPO.NRO_OS = :nroOs
                         and POM.NRO_OS  = OPO.NRO_OS ";
            if (contato > 0)
                aux += @"and OPO.CONTATO = :contato
                         and POM.CONTATO  = OPO.CONTATO ";
            if (nroSolicitacao > 0)
                aux += @"and POM.NRO_SOLICITACAO = :nroSolicitacao ";
            if (nroLancamento > 0)
                aux += @"and POM.NRO_LANCAMENTO = :nroLancamento ";

            return DbContext.ExecuteScalar<string>(aux, new { empresa, revenda, itemEstoque, nroOs, nroSolicitacao, nroLancamento, contato});
        }

        /// <summary>
        /// Convenience overload that forwards to the overload taking a ref CST, using a local
        /// string that is dropped after the call.
        /// </summary>
        public int RetornaCodTributacao(int Empresa, int Revenda, string TipoTransacao, int CodTributacao, long CodCliente, long? Ncm, int IndicadorPresenca = 0, System.Data.IDbTransaction dbTransaction = null)
        {
            string cst = "";
            return this.RetornaCodTributacao(Empresa, Revenda, TipoTransacao, CodTributacao, ref cst, CodCliente, Ncm, IndicadorPresenca, dbTransaction);
        }

        /// <summary>
        /// Doubles every single quote so text can sit inside the quoted SQL literals built by the
        /// static methods. Null stays null and interpolates as empty text.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor?.Replace("'", "''");
        }
    }
}
