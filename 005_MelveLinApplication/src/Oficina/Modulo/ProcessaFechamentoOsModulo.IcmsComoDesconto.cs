/*
 * Computes the ICMS amount shown as a discount for each part of an OS of the current service type,
 * and gathers the lookups and checks used around it. GravaICMScomoDesconto works through the parts
 * in PecasOs. For each item row it recomputes the discount and the ICMS amount, and it adds that
 * amount into the discount when DescontarValorICMSDesoneradoNota is set. It writes the values to
 * the requested-part, OS-part and quote tables inside the shared DbTransaction; in the 'T' mode it
 * instead spreads one amount per part over its rows. The other helpers read rates, discount
 * percentages, department and service rows into shared fields such as Parametros and ServicosOs,
 * or throw BeltaroParametrosRequestInvalidos when a closing rule fails.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace MelveLin.Application.Oficina.Modulo;

public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
{
    /// <summary>
    /// PvValICMSComoDesconto ends holding the ICMS total for the parts of this TipoServicoOs.
    /// ProcessaSolicitados chooses whether item rows come from requested parts or from OS parts.
    /// Both kinds are written with the same three UPDATEs, so each row object is bound to the key
    /// fields of all three tables.
    /// </summary>
    private void GravaICMScomoDesconto(bool ProcessaSolicitados = false)
    {
        decimal vDecBaseICMSMenorDesc;
        decimal vDecValICMSComoDesc;
        decimal vDecValICMSComoDescPrevASerRateado = 0m;
        decimal vDecValICMSComoDescGrDif;
        // Holds a percentage; it is divided by 100 when the part's amount is computed.
        decimal vDecAliqIcms = 0;
        decimal vDecValICMSComoDescNotaMenorItem = 0;

        // The running total restarts on each call. The rate is looked up again for each part.
        PvValICMSComoDesconto = 0;

        // The request's setting is passed on, with 'N' taken when the request leaves it unset.
        informacoesAdicionais.GravaDescontarIcmsDesonerado(Empresa, Revenda, Contato, TipoServicoOsString, Request.DescontarValorICMSDesoneradoNota.GetValueOrDefault('N'));

        foreach (FechaOsPecasOsModel PecaOS in PecasOs)
        {
            // Parts of other service types are skipped, so neither their rows nor the running
            // total change here.
            if (PecaOS.TipoServicoOs == TipoServicoOs)
            {
                var PecasOsParaUpdate = new List<FechaOsPecasOsParaUpdateModel>();

                if (ProcessaSolicitados)
                {
                    // Both lookups are keyed by the part's stock item, so all rows of one item are
                    // handled together as one part.
                    PecasOsParaUpdate = this.ObterPecasSolicitadaParaUpdate(PecaOS.ItemEstoque);
                }
                else
                {
                    PecasOsParaUpdate = ObterPecasOsParaUpdate(PecaOS.ItemEstoque);
                }

                decimal ValDesconto = 0;

                vDecValICMSComoDescPrevASerRateado = 0m;
                vDecValICMSComoDescNotaMenorItem = 0;
                vDecAliqIcms = 0;
                // This snapshot of the total from earlier parts lets the 'T' mode later replace
                // this part's per-item contributions with one recomputed figure.
                decimal vDecValICMSComoDescOutrasPecas = PvValICMSComoDesconto;

                // The part's discount is rebuilt from its rows on each call, so repeated runs do
                // not stack onto an old value.
                PecaOS.ValDesconto = 0;

                foreach (FechaOsPecasOsParaUpdateModel PecaOsUpdt in PecasOsParaUpdate)
                {
                    // A row that already holds a positive ICMS amount may have had that amount
                    // added to its stored discount on an earlier run. So when it has a percentage,
                    // its discount is rebuilt from quantity, unit value and percentage instead of
                    // reused.
                    if (PecaOsUpdt.ValIcmsComoDesconto > 0 && PecaOsUpdt.ValIcmsComoDesconto != null)
                    {
                        if (PecaOsUpdt.PerDesconto > 0)
                        {
                            // Example: quantity 2, unit 50.00 and 10 percent give 10.00.
                            ValDesconto = Math.Round(PecaOsUpdt.Quantidade * PecaOsUpdt.ValUnitario * (PecaOsUpdt.PerDesconto / 100), 2);
                        }
                    }
                    else
                    {
                        // Rows with no positive ICMS amount keep the discount already stored on
                        // them.
                        ValDesconto = PecaOsUpdt.ValDesconto;
                    }

                    PecaOsUpdt.ValDesconto = ValDesconto;
                    PecaOS.ValDesconto += ValDesconto;

                    // This is the net base. Example: 3 × 40.00 less a 12.00 discount gives 108.00.
                    vDecBaseICMSMenorDesc = PecaOsUpdt.Quantidade * PecaOsUpdt.ValUnitario - PecaOsUpdt.ValDesconto;

                    // Freight, insurance, packaging and financial charges are read from the part,
                    // not the row, so each row of the part adds the same values to its base for
                    // this call. They are not added to the base that the 'T' mode sums.
                    vDecValICMSComoDesc = (decimal)FuncoesGerais.CalculaIcmsItem(PecaOS.ItemEstoque, ClienteNf, Parametros.Impostos.FatTipoTransacao.TipoTransacao, vDecBaseICMSMenorDesc + PecaOS.ValFrete + PecaOS.ValSeguro + PecaOS.ValEmbalagem + PecaOS.ValEncargosFinanceiros, null, Empresa, Revenda, 0);

                    // In the 'T' mode this per-item amount is later overwritten by the row's share
                    // of the part's amount.
                    PecaOsUpdt.ValIcmsComoDesconto = vDecValICMSComoDesc;

                    // In the 'T' mode the ICMS is not yet added to any discount; only the net
                    // bases are summed for the later spread.
                    if (vDecValICMSComoDesc > 0 && Parametros.Revenda.ComoCalcularIcmsComoDesc == 'T' && Parametros.Revenda.IcmsdesoneradoNovaformula != 'S')
                    {
                        vDecValICMSComoDescPrevASerRateado += vDecBaseICMSMenorDesc;

                        // A rate of 0 counts as not found, so the lookup repeats for later items
                        // until one returns a non-zero rate.
                        if (vDecAliqIcms == 0)
                        {
                            // The rate is taken only from the first item whose amount is positive,
                            // while no rate has been found for this part yet, and is then reused
                            // for every item the same part spreads over.
                            vDecAliqIcms = this.RetornaAliqIcms(PecaOS.ItemEstoque);
                        }
                    }
                    else if (DescontarValorICMSDesoneradoNota)
                    {
                        // Outside the 'T' mode, or when the new-formula flag is 'S', each row's
                        // own ICMS goes into the discount at once. The running total below grows
                        // whether or not the flag is set.
                        PecaOS.ValDesconto += vDecValICMSComoDesc;
                        PecaOsUpdt.ValDesconto += vDecValICMSComoDesc;
                    }

                    // In the 'T' mode this per-item addition is temporary; it is replaced after
                    // the loop by the part's recomputed amount.
                    PvValICMSComoDesconto += vDecValICMSComoDesc;

                    // The UPDATEs bind :ValDesconto and the keys from the row object, so the
                    // discount written already includes any ICMS added above.
                    string sql = @"UPDATE OFI_PECA_SOLICITADA set VAL_DESCONTO = :ValDesconto
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and CONTATO = :Contato
                                                   and NRO_SOLICITACAO = :NroSolicitacao
                                                   and NRO_LANCAMENTO = :NroLancamentoSol ";

                    DbContext.Execute(sql, PecaOsUpdt, DbTransaction);

                    // Only the OS-part table stores the ICMS amount; the other two tables receive
                    // just the discount.
                    sql = @"UPDATE OFI_PECA_OS set VAL_DESCONTO = :ValDesconto,
                                                           VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and NRO_OS = :NroOs
                                                   and NRO_LANCAMENTO = :NroLancamento
                                                   and ITEM_ESTOQUE = :ItemEstoque ";

                    DbContext.Execute(sql, PecaOsUpdt, DbTransaction);

                    sql = $@"UPDATE OFI_PECA_ORCAMENTO SET VAL_DESCONTO = :ValDesconto
						                     WHERE EMPRESA = :Empresa
					                           AND REVENDA = :Revenda
					                           AND CONTATO = :Contato
					                           AND NRO_SOLICITACAO = :NroSolicitacao
					                           AND NRO_LANCAMENTO = :NroLancamentoSol ";

                    DbContext.Execute(sql, PecaOsUpdt, DbTransaction);
                }

                // Only the 'T' mode adds to the base sum, so this is positive only in that mode
                // with at least one taxed row. It also keeps the division by this sum in the
                // spread below from being by zero.
                if (vDecValICMSComoDescPrevASerRateado > 0)
                {
                    if (Parametros.Revenda.ComoCalcularIcmsComoDesc == 'T' && Parametros.Revenda.IcmsdesoneradoNovaformula != 'S')
                    {
                        // In the 'T' mode the part's amount is recomputed once on its summed base
                        // with its rate instead of adding the per-item values, and replaces them in
                        // the running total. Example: a base of 300.00 at a rate of 12 gives 36.00.
                        decimal vDecValICMSComoDescPeca = MelveLin.Utils.CNPComponentes.CNPUtils.RoundToCNPDecimal(vDecValICMSComoDescPrevASerRateado * (vDecAliqIcms / 100), -2);
                        // If the rate lookup returned 0, the part adds 0 here even when its items
                        // had positive per-item amounts, and every share below becomes 0.
                        PvValICMSComoDesconto = vDecValICMSComoDescOutrasPecas + vDecValICMSComoDescPeca;

                        // These track the row with the largest net base, which receives any
                        // rounding remainder. A strict greater-than is used, so on ties the first
                        // row wins.
                        decimal vDecValICMSComoDescItemMaiorVlr = 0;
                        int vIntLctoItemMaiorVlr = 0;
                        int vIntLctoItemMaiorVlrSol = 0;

                        foreach (FechaOsPecasOsParaUpdateModel PecaOsUpdt in PecasOsParaUpdate)
                        {
                            // The same rows that got a positive ICMS amount in the first pass, and
                            // so had their bases summed, are spread over here.
                            if (PecaOsUpdt.ValIcmsComoDesconto > 0 && PecaOsUpdt.ValIcmsComoDesconto != null)
                            {
                                // This equals the first-pass base, since in the 'T' mode no ICMS
                                // was added to the row's discount there.
                                vDecBaseICMSMenorDesc = PecaOsUpdt.Quantidade * PecaOsUpdt.ValUnitario - PecaOsUpdt.ValDesconto;

                                if (vDecBaseICMSMenorDesc > vDecValICMSComoDescItemMaiorVlr)
                                {
                                    vDecValICMSComoDescItemMaiorVlr = vDecBaseICMSMenorDesc;
                                    vIntLctoItemMaiorVlr = PecaOsUpdt.NroLancamento;
                                    // NroLancamentoSol may be null on a row; it then becomes 0.
                                    vIntLctoItemMaiorVlrSol = PecaOsUpdt.NroLancamentoSol.GetValueOrDefault();
                                }

                                // Each item's share is its base over the part's total base, times
                                // the part's amount, rounded to cents. Example: bases 100.00 and
                                // 200.00 with a total of 15.00 give 5.00 and 10.00; bases 100.00,
                                // 100.00 and 100.00 with a total of 10.00 give 3.33 each, leaving
                                // 0.01 for the largest item below.
                                vDecValICMSComoDesc = MelveLin.Utils.CNPComponentes.CNPUtils.RoundToCNPDecimal(vDecBaseICMSMenorDesc / vDecValICMSComoDescPrevASerRateado * vDecValICMSComoDescPeca, -2);

                                // The share replaces the per-item amount computed in the first
                                // pass.
                                PecaOsUpdt.ValIcmsComoDesconto = vDecValICMSComoDesc;

                                // Unlike the first pass, the discount here grows by the share, not
                                // by the per-item amount.
                                if (DescontarValorICMSDesoneradoNota)
                                {
                                    PecaOS.ValDesconto += vDecValICMSComoDesc;
                                    PecaOsUpdt.ValDesconto += vDecValICMSComoDesc;
                                }

                                // This sums the rounded shares, which are compared with the part's
                                // amount after the loop.
                                vDecValICMSComoDescNotaMenorItem += vDecValICMSComoDesc;

                                // The same three rows are rewritten, now carrying the share and
                                // the discount that includes it.
                                string sql = @"UPDATE OFI_PECA_SOLICITADA set VAL_DESCONTO = :ValDesconto
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and CONTATO = :Contato
                                                   and NRO_SOLICITACAO = :NroSolicitacao
                                                   and NRO_LANCAMENTO = :NroLancamentoSol ";

                                DbContext.Execute(sql, PecaOsUpdt, DbTransaction);

                                sql = @"UPDATE OFI_PECA_OS set VAL_DESCONTO = :ValDesconto,
                                                                   VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and NRO_OS = :NroOs
                                                   and NRO_LANCAMENTO = :NroLancamento
                                                   and ITEM_ESTOQUE = :ItemEstoque ";

                                DbContext.Execute(sql, PecaOsUpdt, DbTransaction);

                                sql = $@"UPDATE OFI_PECA_ORCAMENTO SET VAL_DESCONTO = :ValDesconto
						                     WHERE EMPRESA = :Empresa
					                           AND REVENDA = :Revenda
					                           AND CONTATO = :Contato
					                           AND NRO_SOLICITACAO = :NroSolicitacao
					                           AND NRO_LANCAMENTO = :NroLancamentoSol ";

                                DbContext.Execute(sql, PecaOsUpdt, DbTransaction);
                            }
                        }

                        // Se tiver diferenca, ajusta no item de maior valor.
                        vDecValICMSComoDescGrDif = (vDecValICMSComoDescPeca - vDecValICMSComoDescNotaMenorItem);

                        // A difference within 0.001 of zero counts as none, so no extra UPDATE
                        // runs.
                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(vDecValICMSComoDescGrDif, 0, 0.001) != 0)
                        {
                            // These UPDATEs add the remainder to the stored columns instead of
                            // setting them, so the in-memory PecaOS and row objects keep the
                            // unadjusted share. The requested-part and quote rows are matched by
                            // company, branch, contact and the largest item's NroLancamentoSol.
                            string sql = @"UPDATE OFI_PECA_SOLICITADA set VAL_DESCONTO = VAL_DESCONTO + :dLcDifICMSComoDesc
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and CONTATO = :Contato
                                                   and NRO_LANCAMENTO = :iLcLctoItemMaiorVlrSol ";

                            DbContext.Execute(sql, new { dLcDifICMSComoDesc = vDecValICMSComoDescGrDif, Empresa, Revenda, NroOs, Contato, iLcLctoItemMaiorVlrSol = vIntLctoItemMaiorVlrSol }, DbTransaction);
                            // The OS-part row is matched by OS number and the largest item's
                            // NroLancamento, and both its ICMS amount and its discount grow by the
                            // remainder.
                            sql = @"UPDATE OFI_PECA_OS set VAL_ICMS_COMO_DESCONTO = VAL_ICMS_COMO_DESCONTO + :dLcDifICMSComoDesc,
                                                               VAL_DESCONTO = VAL_DESCONTO + :dLcDifICMSComoDesc
                                         where EMPRESA = :Empresa
                                           and REVENDA = :Revenda
                                           and NRO_OS = :NroOs
                                           and NRO_LANCAMENTO = :iLcLctoItemMaiorVlr ";

                            DbContext.Execute(sql, new { dLcDifICMSComoDesc = vDecValICMSComoDescGrDif, Empresa, Revenda, NroOs, Contato, iLcLctoItemMaiorVlr = vIntLctoItemMaiorVlr }, DbTransaction);
                            sql = $@"UPDATE OFI_PECA_ORCAMENTO SET VAL_DESCONTO = VAL_DESCONTO + :dLcDifICMSComoDesc
						                     WHERE EMPRESA = :Empresa
					                           AND REVENDA = :Revenda
					                           AND CONTATO = :Contato
					                           AND NRO_LANCAMENTO = :iLcLctoItemMaiorVlrSol ";

                            DbContext.Execute(sql, new { dLcDifICMSComoDesc = vDecValICMSComoDescGrDif, Empresa, Revenda, Contato, iLcLctoItemMaiorVlrSol = vIntLctoItemMaiorVlrSol }, DbTransaction);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The checks run in a fixed order and later ones override earlier ones, so the applicable rule
    /// that comes last decides. Example: an item in a kit whose kit discount is 0 is first refused.
    /// With ValorPercentual set and PerDescontoPeca and ValDescontoPeca both 0, it is allowed
    /// again.
    /// </summary>
    private bool PermiteDesconto(char? AcrescimoDesconto, int? Kit, int ItemEstoque = 0, bool ValorPercentual = false)
    {
        bool PermiteDescMo = false;

        if (AcrescimoDesconto == 'D' || AcrescimoDesconto == 'S')
        {
            PermiteDescMo = true;
        }

        // With ItemEstoque 0, percentage mode is allowed only when PerDescontoMo and ValDescontoMo
        // are both 0.
        if (ValorPercentual && ItemEstoque == 0 && PerDescontoMo == 0 && ValDescontoMo == 0)
        {
            PermiteDescMo = true;
        }

        // A kit whose discount lookup returns 0 refuses the discount, even after the rules above
        // allowed it.
        if (Kit.HasValue && pecKitModulo.BuscaDescontoKit(Empresa, Kit.Value, DbTransaction) == 0)
        {
            PermiteDescMo = false;
        }

        if (ItemEstoque > 0)
        {
            // Permission 55 is checked first, so the promotion lookup runs only for users without
            // it.
            if (!funcoesGerais.PermissaoFuncao(Usuario, 55) && ItemEmPromocao(Empresa, Revenda, ItemEstoque))
            {
                PermiteDescMo = false;
            }

            if (ValorPercentual && PerDescontoPeca == 0 && ValDescontoPeca == 0)
            {
                PermiteDescMo = true;
            }
        }

        return PermiteDescMo;
    }
    /// <summary>
    /// Each service type letter maps to its own negotiation flag in Parametros.Oficina. Any other
    /// letter, or null, returns false.
    /// </summary>
    private bool PodeAtualizarItem(char? TipoServicoOs)
    {
        if (TipoServicoOs == 'I' && Parametros.Oficina.PermiteNegociarInt == 'S')
        {
            return true;
        }
        if (TipoServicoOs == 'E' && Parametros.Oficina.PermiteNegociarExt == 'S')
        {
            return true;
        }
        if (TipoServicoOs == 'G' && Parametros.Oficina.PermiteNegociarGar == 'S')
        {
            return true;
        }
        if (TipoServicoOs == 'R' && Parametros.Oficina.PermiteNegociarRev == 'S')
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The item's output tax code and fiscal position feed RetornaCFO, together with the branch
    /// state, the transaction type, ClienteNf and PvIndicadorPresenca. The operation code it
    /// returns then selects ALIQUOTA_ICMS for this company and branch.
    /// </summary>
    private decimal RetornaAliqIcms(int ItemEstoque)
    {
        int CodigoFiscal;
        string SqlObterTributacaoPeca = $@"select CODIGO_TRIBUTACAO_S as CodigoTributacaoS,
                                          POSICAO_FISCAL as PosicaoFiscal
                                     from PEC_ITEM_ESTOQUE
                                    where EMPRESA = :Empresa
                                      and ITEM_ESTOQUE = :ItemEstoque ";
        FechaOsTributacaoPeca TributacaoPeca = DbContext.Obter<FechaOsTributacaoPeca>(SqlObterTributacaoPeca, new { Empresa, ItemEstoque }, DbTransaction);

        CodigoFiscal = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(Empresa, Revenda, Parametros.Revenda.Uf,
            Parametros.Impostos.FatTipoTransacao.TipoTransacao, ClienteNf, TributacaoPeca.CodigoTributacaoS, "P", "", TributacaoPeca.PosicaoFiscal, PvIndicadorPresenca);

        SqlObterTributacaoPeca = @"select ALIQUOTA_ICMS
                             from FAT_CODFISCAL_OPERACAO
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and CODFISCAL_OPERACAO = :CodCFO ";
        return DbContext.ExecuteScalar<decimal>(SqlObterTributacaoPeca, new { Empresa, Revenda, CodCFO = CodigoFiscal }, DbTransaction);
    }
    /// <summary>
    /// When CONSISTE_DESC_LOTE is 'S', the economic lot's maximum wins, falling back to the
    /// discount group's sale percentage when the lot has none. Otherwise only the group percentage
    /// counts. A missing parameter counts as 'N'.
    /// </summary>
    private decimal ObterPercentualDesconto(int ItemEstoque)
    {
        const string SqlObterPercentualDescontoVenda = @"select case when coalesce(PP.CONSISTE_DESC_LOTE,'N') = 'S'
                                     then coalesce(EC.DESCONTO_MAXIMO, PGD.PCT_DESCONTO_VENDA)
                                     else PGD.PCT_DESCONTO_VENDA
                                  end  PercentualDescontoVenda
                             from PEC_PARAMETRO PP
                            inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PP.EMPRESA)
                             left join PEC_GRUPO_DESCONTO PGD on (PGD.GRUPO_DESCONTO = PIE.GRUPO_DESCONTO AND PGD.EMPRESA = PIE.EMPRESA)
                             left join PEC_ITEM_REVENDA PIR ON PIR.EMPRESA = PIE.EMPRESA AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE AND PIR.REVENDA = PP.REVENDA
                             left join PEC_LOTE_ECONOMICO EC on (EC.COD_LOTE = PIE.LOTE_ECONOMICO AND EC.EMPRESA = PIE.EMPRESA)
                            where PP.EMPRESA = :Empresa
                              and PP.REVENDA = :Revenda
                              and PIE.ITEM_ESTOQUE = :ItemEstoque ";
        return DbContext.ObterScalar<decimal>(SqlObterPercentualDescontoVenda, new { Empresa, Revenda, ItemEstoque }, DbTransaction);
    }
    private void CalculaRentabilidades(decimal TotalPecas, int ItemEstoque)
    {
    }
    /// <summary>
    /// The status column is picked by the current service type. For a type outside the switch no
    /// query runs and the result is false. The column name is concatenated into the SQL and comes
    /// only from the literals in the switch.
    /// </summary>
    private bool EnviadaFrenteCaixa()
    {
        var EnviadaFrenteCaixa = false;
        var ColunaSituacao = "";

        switch (TipoServicoOs)
        {
            case 'I':
                {
                    ColunaSituacao = "SERVICO_INTERNO";
                    break;
                }
            case 'E':
                {
                    ColunaSituacao = "SERVICO_EXTERNO";
                    break;
                }
            case 'G':
                {
                    ColunaSituacao = "SERVICO_GARANTIA";
                    break;
                }
            case 'R':
                {
                    ColunaSituacao = "SERVICO_REVISAO";
                    break;
                }
            case 'F':
                {
                    ColunaSituacao = "SITUACAO_FRANQUIA";
                    break;
                }
            case 'C':
                {
                    ColunaSituacao = "SERVICO_PMS_SCANIA";
                    break;
                }
        }

        if (!string.IsNullOrEmpty(ColunaSituacao))
        {
            string SqlVerificarEnvioFrenteCaixa = @"select " + ColunaSituacao + @"
                                  from OFI_ORDEM_SERVICO
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and NRO_OS = :NroOs";
            var SituacaoOs = DbContext.ExecuteScalar<int>(SqlVerificarEnvioFrenteCaixa, new { Empresa, Revenda, NroOs }, DbTransaction);
            // Only a stored status above 7 counts as sent.
            EnviadaFrenteCaixa = (SituacaoOs > 7);
        }

        return EnviadaFrenteCaixa;
    }
    /// <summary>
    /// Joins the current contact's attendance to its department and stores the row in
    /// Parametros.Departamento, including the department's ISSQN-retention flag and transaction
    /// type. ValidarDepartamentoCentroCusto reads that field, so this must complete before it runs.
    /// </summary>
    private async Task ObterParametroDepartamentoAsync()
    {
        const string SqlObterParametroDepartamento = @"Select ATE.EMPRESA,
                                   ATE.REVENDA,
                                   ATE.CONTATO,
                                   ATE.DEPARTAMENTO as Departamento,
                                   DEP.NAO_RETER_ISSQN as NaoReterIssqn,
                                   DEP.TIPO_TRANSACAO as TipoTransacao
                              from OFI_ATENDIMENTO ATE,
                                   GER_DEPARTAMENTO DEP
                             where ATE.EMPRESA = :Empresa
                               and ATE.REVENDA = :Revenda
                               and ATE.CONTATO = :Contato
                               and DEP.EMPRESA = ATE.EMPRESA
                               and DEP.REVENDA = ATE.REVENDA
                               and DEP.DEPARTAMENTO = ATE.DEPARTAMENTO";
        var ParametroOs = Parametros;
        var ParametroDepartamento = await DbContext.ObterAsync<FechaOsParametroDepartamentoModel>(SqlObterParametroDepartamento, new { Empresa, Revenda, Contato }, DbTransaction);
        ParametroOs.Departamento = ParametroDepartamento;
    }
    /// <summary>
    /// Counts the contact's requested parts whose approval is not marked approved, with a null
    /// APROVADO counting as 'N'. Any such part stops the close, and the message uses singular or
    /// plural by the count.
    /// </summary>
    private void ValidaPecaPendenteAprovacao()
    {
        const string SqlVerificaSolPecaPendeteAprovacao = @"select count(0)
                             from OFI_PECA_SOLICITADA OPS
                            inner join GER_APROVACAO GA on (GA.EMPRESA = OPS.EMPRESA and GA.REVENDA = OPS.REVENDA and GA.APROVACAO = OPS.APROVACAO)
                            where OPS.EMPRESA = :Empresa
                              and OPS.REVENDA = :Revenda
                              and OPS.CONTATO = :Contato
                              and COALESCE(GA.APROVADO,'N') = 'N'";
        var QuantidadePendente = DbContext.ObterScalar<int>(SqlVerificaSolPecaPendeteAprovacao, new { Empresa, Revenda, Contato }, DbTransaction);
        if (QuantidadePendente > 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Não é permitido encerrar OS com solicitação de aprovação pendente/reprovada nas peças, atendimento possuí [{QuantidadePendente}] {(QuantidadePendente > 1 ? "solicitações pendentes/reprovadas" : "solicitação pendente/reprovada")}.");
        }
    }
    /// <summary>
    /// Reads Parametros.Departamento, so a department should already be loaded; a null one is sent
    /// as a null parameter. A cost centre of 0 or less throws and stops the send.
    /// </summary>
    public void ValidarDepartamentoCentroCusto()
    {
        const string SqlDepartamentoPossuiCCusto = @"select CENTRO_CUSTO
                              from CTB_REL_CCUSTO_DEPTO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and DEPARTAMENTO = :Departamento ";
        var CentroCusto = DbContext.ObterScalar<int>(SqlDepartamentoPossuiCCusto, new { Empresa, Revenda, Departamento = Parametros.Departamento?.Departamento }, DbTransaction);
        if (CentroCusto <= 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Esta O.S. não será enviada ao Frente de Caixa, seu departamento [{Parametros.Departamento?.Departamento}] não está associado a nenhum Centro de Custo e não será possível realizar a Integração Contábil para a N.F. que será gerada!\nFaça esta associação pelo menu (30810): Contabilidade > Cadastros > Centro Custo!");
        }
    }
    /// <summary>
    /// Reloads ServicosOs with the OS services of the current service type, leaving out lines with
    /// SITUACAO 'B' or a quantity of 0 or less. TributaIr comes from the service when the type's
    /// flag is 'N', else from the type, and a missing TRIBUTA_PISST_COFINSST_CSLL counts as 'S'.
    /// RetornaCondicaoSolPmsScania adds a filter for the given alias prefix.
    /// </summary>
    private void ObterServicosOs()
    {
        string SqlObterServicos = @"select SOS.EMPRESA as Empresa,
                                   SOS.REVENDA as Revenda,
                                   SOS.NRO_OS as NroOs,
                                   SOS.SERVICO as Servico,
                                   SOS.VAL_SERVICO as ValServico,
                                   SE.MODELO_SERVICO as ModeloServico,
                                   SE.MAODEOBRA as Maodeobra,
                                   SOS.MAODEOBRA_PAF as MaodeobraPaf,
                                   SE.DETALHAMENTO_ENGENHARIA as DetalhamentoEngenharia,
                                   SE.ADICIONAL_SERVICO as AdicionalServico,
                                   SOS.DESCRICAO as Descricao,
                                   SE.ACRESCIMO_DESCONTO as AcrescimoDesconto,
                                   SOS.TIPO_SERVICO as TipoServico,
                                   TP.TIPO_SERVICO_OS as TipoServicoOs,
                                   SOS.KIT as Kit,
                                   SOS.QUANTIDADE as Quantidade,
                                   SOS.VAL_DESCONTO as ValDesconto,
                                   SOS.PER_DESCONTO as PerDesconto,
                                   SOS.NRO_LANCAMENTO as NroLancamento,
                                   SE.CODIGO_TRIBUTACAO as CodigoTributacao,
                                   SOS.BASE_INSS as BaseInss,
                                   SE.RETER_INSS as ReterInss,
                                   SE.TRIBUTA_SERVICO_DE_PCC as TributaServicoDePcc,
                                   COALESCE(TP.TRIBUTA_PISST_COFINSST_CSLL,'S') as TributaPisstCofinsstCsll,
                                   SOS.TIPO_DESCONTO as TipoDesconto,
                                   (SOS.QUANTIDADE * SOS.VAL_SERVICO) as ValTotalBruto,
                                   SOS.CONTATO as Contato,
                                   SOS.NRO_SOLICITACAO as NroSolicitacao,
                                   SOS.NRO_LANCAMENTO_SOL as NroLancamentoSol,
                                   SOS.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,
                                   SOS.VAL_ISS_RETIDO ValISSRetido,
                                   SOS.VAL_BASE_PCC ValBasePcc,
                                   SOS.VAL_CSLL ValCsll,
                                   SOS.VAL_BASE_PIS_ST ValBasePisSt,
                                   SOS.VAL_PIS_ST ValPisSt,
                                   SOS.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                   SOS.VAL_COFINS_ST ValCofinsSt,
                                   CASE when TP.TRIBUTA_IR = 'N' then SE.TRIBUTA_SERVICO_DE_IR else TP.TRIBUTA_IR end TributaIr,
                                   COALESCE(SOS.VAL_DESCONTO_IRRF,0) as ValDescontoIrrf
                              from OFI_SERVICO_OS SOS,
                                   OFI_TIPO_SERVICO TP,
                                   OFI_SERVICO SE
                             where SOS.EMPRESA = :Empresa
                               and SOS.REVENDA = :Revenda
                               and SOS.NRO_OS in (:NroOs)
                               and TP.TIPO_SERVICO_OS = :TipoServicoOs
                               and SOS.SITUACAO <> 'B'
                               and SOS.QUANTIDADE > 0
                               and SE.EMPRESA = SOS.EMPRESA
                               and SE.SERVICO = SOS.SERVICO
                               and TP.EMPRESA = SOS.EMPRESA
                               and TP.REVENDA = SOS.REVENDA
                               and TP.TIPO_SERVICO = SOS.TIPO_SERVICO
                               " + RetornaCondicaoSolPmsScania("SOS.") + @"
                             order by SOS.SERVICO,
                                      SOS.VAL_SERVICO ";
        // ValTotalBruto is quantity × unit value. Example: 2 × 75.00 gives 150.00.
        ServicosOs = DbContext.ObterLista<FechaOsServicosOsModel>(SqlObterServicos, new { Empresa, Revenda, NroOs, TipoServicoOs }, DbTransaction, true);
    }
    /// <summary>
    /// Fills the same ServicosOs field from the contact's requested services, so whichever of the
    /// two loaders runs last decides the list. The service type comes from the solicitation, NroOs
    /// and BaseInss are 0, and NroLancamentoSol repeats the requested line's own NRO_LANCAMENTO.
    /// </summary>
    private void ObterServicosSolicitados()
    {
        var SqlObterServicosSolicitados = @"select OSS.EMPRESA as Empresa,
                                   OSS.REVENDA as Revenda,
                                   0 as NroOs,
                                   OSS.SERVICO as Servico,
                                   OSS.VAL_UNITARIO as ValServico,
                                   SE.MODELO_SERVICO as ModeloServico,
                                   SE.MAODEOBRA as Maodeobra,
                                   OSS.MAODEOBRA_PAF as MaodeobraPaf,
                                   SE.DETALHAMENTO_ENGENHARIA as DetalhamentoEngenharia,
                                   SE.ADICIONAL_SERVICO as AdicionalServico,
                                   OSS.DESCRICAO as Descricao,
                                   SE.ACRESCIMO_DESCONTO as AcrescimoDesconto,
                                   OS.TIPO_SERVICO as TipoServico,
                                   TP.TIPO_SERVICO_OS as TipoServicoOs,
                                   OSS.KIT as Kit,
                                   OSS.QUANTIDADE as Quantidade,
                                   OSS.VAL_DESCONTO as ValDesconto,
                                   OSS.PER_DESCONTO as PerDesconto,
                                   OSS.NRO_LANCAMENTO as NroLancamento,
                                   SE.CODIGO_TRIBUTACAO as CodigoTributacao,
                                   0 as BaseInss,
                                   0 as ValIssRetido,
                                   SE.RETER_INSS as ReterInss,
                                   SE.TRIBUTA_SERVICO_DE_PCC as TributaServicoDePcc,
                                   COALESCE(TP.TRIBUTA_PISST_COFINSST_CSLL,'S') as TributaPisstCofinsstCsll,
                                   OSS.TIPO_DESCONTO as TipoDesconto,
                                   (OSS.QUANTIDADE * OSS.VAL_UNITARIO) as ValTotalBruto,
                                   OSS.CONTATO as Contato,
                                   OSS.NRO_SOLICITACAO as NroSolicitacao,
                                   OSS.NRO_LANCAMENTO as NroLancamentoSol
                              from OFI_SERVICO_SOLICITADO OSS
                             inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OSS.EMPRESA and OS.REVENDA = OSS.REVENDA and OS.CONTATO = OSS.CONTATO and OS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                             inner join OFI_TIPO_SERVICO TP on (TP.EMPRESA = OSS.EMPRESA and TP.REVENDA = OSS.REVENDA and TP.TIPO_SERVICO = OS.TIPO_SERVICO)
                             inner join OFI_SERVICO SE on (SE.EMPRESA = OSS.EMPRESA and SE.SERVICO = OSS.SERVICO)
                             where OSS.EMPRESA = :Empresa
                               and OSS.REVENDA = :Revenda
                               and OSS.CONTATO = :Contato
                               and TP.TIPO_SERVICO_OS = :TipoServicoOs
                               " + RetornaCondicaoSolPmsScania("OS.") + @"
                             order by OSS.SERVICO,
                                      OSS.VAL_UNITARIO ";
        ServicosOs = DbContext.ObterLista<FechaOsServicosOsModel>(SqlObterServicosSolicitados, new { Empresa, Revenda, Contato, TipoServicoOs }, DbTransaction, true);
    }
}
