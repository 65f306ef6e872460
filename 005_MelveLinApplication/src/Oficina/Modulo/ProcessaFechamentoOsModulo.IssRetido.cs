/*
 * Computes and records withheld taxes on the services of a service order while it is being closed.
 * ObterItensOsServicos loads the order's services and builds one summary item per service. As it
 * goes it adds up shared totals for withheld ISS and its base, withheld INSS, and the
 * PIS/COFINS/CSLL bases, using the ISS rate lookup and the PCC and INSS rules for each service.
 * GravaValorISSRetido then recomputes ISS on each row of ServicosOs, spreads cent differences so
 * the rows match the totals gathered earlier, and writes the values to OFI_SERVICO_OS, so
 * ObterItensOsServicos must run first on the same instance. GravaICMScomoDesconto only decides
 * whether to call its overload and then returns the stored ICMS-as-discount value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;

#region Plataforma
using MelveLin.DTO.Interfaces; 
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Models.Oficina;
#endregion

namespace MelveLin.Application.Oficina.Modulo;

/// <summary>
/// Percorre todas as solicitações da OS, processando os impostos das respctivas alocações e insere system.registo
/// </summary>
public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
{
    /// <summary>
    /// Obtem resumo dos serviços solicitados 
    /// </summary>
    private List<FechaOsItensOsModel> ObterItensOsServicos(int Lancamento, bool ProcessaSolicitados = false)
    {
        // Only the ISS totals and the auxiliary PCC service total are reset here;
        // TotBaseInssRetido, TotInssRetido and BasePccPisCofinsStTg are only ever added to in this
        // method.
        List<FechaOsItensOsModel> LTotais = new List<FechaOsItensOsModel>();
        this.TotIssRetido = Decimal.Zero;
        this.TotBaseIssRetido = Decimal.Zero;
        this.PvTot_Aux_Servicos = Decimal.Zero;
        // Under the cash PCC regime (flag "S") the service totals are kept out of
        // BasePccPisCofinsStTg further down.
        bool vPisCofinsCaixa = Parametros.Revenda.PccRegimeCaixa == "S";

        // Caso seja processada a mão, processa os serviços solicitados, se não, os serviços da OS
        if (ProcessaSolicitados)
            ObterServicosSolicitados();
        else
            ObterServicosOs();

        FechaOsItensOsModel VCalculaIss = new FechaOsItensOsModel();
        foreach (var itemSolicitacao in ServicosOs)
        {
            // Inicializações
            char vTribPisCofinsCsll = 'N';
            // Lancamento is incremented before it is used, so numbering continues after the value
            // passed in: starting from 3, two services become items 4 and 5.
            Lancamento++;
            // Most tax fields start at zero or 'N'. The ISS and INSS values copied from the
            // service are provisional: ValIssRetido is always replaced below, and the INSS pair is
            // replaced when INSS withholding applies.
            VCalculaIss = new FechaOsItensOsModel
            {
                Lancamento = Lancamento
                ,Tipo = 'S'
                ,Codigo = itemSolicitacao.Servico
                ,TipoServicoOs = itemSolicitacao.TipoServicoOs
                ,TipoServico = itemSolicitacao.TipoServico
                ,CodItem = $"{itemSolicitacao.ModeloServico} {itemSolicitacao.Maodeobra}"
                ,DesItem = itemSolicitacao.Descricao
                ,Qtde = itemSolicitacao.Quantidade
                ,ValUnitario = itemSolicitacao.ValServico
                ,PerDesconto = itemSolicitacao.PerDesconto
                ,ValDesconto = itemSolicitacao.ValDesconto
                ,ValIcmsComoDesconto = Decimal.Zero
                ,Substituicao = ""
                ,PctPisImporta = Decimal.Zero
                ,PctCofinsImporta = Decimal.Zero
                ,AliquotaIpi = Decimal.Zero
                ,ValIpi = Decimal.Zero
                ,AcrescimoDesconto = 'N'
                ,PoliticaPreco = 0
                ,ValFranquia = Decimal.Zero
                ,ValBaseIssqnRetido = itemSolicitacao.ValBaseISSQNRetido ?? Decimal.Zero
                ,ValIssRetido = itemSolicitacao.ValISSRetido ?? Decimal.Zero
                ,ValBaseInssRetido = itemSolicitacao.BaseInss
                ,ValInssRetido = itemSolicitacao.ValInssRetido
                ,CodigoTributacao = 0
                ,ValDescontoIrrf = itemSolicitacao.ValDescontoIrrf
                ,ValTotal = Decimal.Zero
                ,ValRetencaoPis = Decimal.Zero
                ,ValRetencaoCofins = Decimal.Zero
                ,ValBcFcp = Decimal.Zero
                ,AliqIcmsCombPobre = Decimal.Zero
                ,ValFrete = Decimal.Zero
                ,ValSeguro = Decimal.Zero
                ,ValEmbalagem = Decimal.Zero
                ,ValEncargosFinanceiros = Decimal.Zero
                ,ValIcmsRetido = Decimal.Zero
                ,BaseIcmsRetido = Decimal.Zero
                ,SomaIcmsRetido = 'N'
                ,CalcIcmsRetidoSemSomarnf = 'N'
                ,ValIcmsCombPobreza = Decimal.Zero
                ,AliqFcpSt = Decimal.Zero
                ,ValBcfcpSt = Decimal.Zero
                ,ValFcpSt = Decimal.Zero
                ,PosicaoFiscal = 0
            };


            // Net service value is quantity times unit price, rounded by RoundToCNPDecimal, minus
            // the discount. For example, 100.00 x 2 with a 20.00 discount gives 180.00.
            decimal VVlServicoIss = CNPUtils.RoundToCNPDecimal(itemSolicitacao.ValServico * itemSolicitacao.Quantidade, -2) - itemSolicitacao.ValDesconto;

            // With a conditional discount the discount is passed along and the ISS calculation
            // adds it back, so the base in the example starts from the gross 200.00; otherwise it
            // starts from 180.00. Request.DescontoCondicional must have a value at this point.
            decimal vVlDescontoIss = 0;
            if (Request.DescontoCondicional.Value)
                vVlDescontoIss = itemSolicitacao.ValDesconto;
            
            decimal pBaseIssRetido;
            // The ISS value and its base both go into running totals, which GravaValorISSRetido
            // later uses as targets for its cent distribution.
            VCalculaIss.ValIssRetido = CalculaIssRetido(VVlServicoIss, vVlDescontoIss, itemSolicitacao.CodigoTributacao, out pBaseIssRetido);
            TotBaseIssRetido += pBaseIssRetido;
            TotIssRetido += VCalculaIss.ValIssRetido;

            // Decides whether PIS, COFINS and CSLL apply to this service ('S' or 'N'). The answer
            // also drives the INSS rule when the order's ServicoFeitoForaRevenda flag is 'S'.
            vTribPisCofinsCsll = TributaPCCServico(Empresa, Revenda, itemSolicitacao.TipoServico, Contato, NroOs, itemSolicitacao.Servico);

            // The ServicoFeitoForaRevenda flag defaults to 'N' when it is absent.
            if (VerificaSeCalculaINSSRetido(Parametros.Cliente.Fisjur, itemSolicitacao.ReterInss, Parametros.Cliente.ReterInss, vTribPisCofinsCsll, Parametros.OrdemServico.ServicoFeitoForaRevenda.GetValueOrDefault('N') == 'S'))
            {
                // The INSS base is the gross value without discount, and the rate is the revenda
                // PctInss, or 1 when that is null. For example, a base of 200.00 at 11 gives
                // 22.00; at the default of 1 it gives 2.00.
                VCalculaIss.ValBaseInssRetido = CNPUtils.RoundToCNPDecimal(itemSolicitacao.ValServico * itemSolicitacao.Quantidade, -2);
                VCalculaIss.ValInssRetido = CNPUtils.RoundToCNPDecimal(VCalculaIss.ValBaseInssRetido * Parametros.Revenda.PctInss.GetValueOrDefault(Decimal.One) / 100, -2);
                TotBaseInssRetido += VCalculaIss.ValBaseInssRetido;
                TotInssRetido += VCalculaIss.ValInssRetido;
            }

            if (vTribPisCofinsCsll == 'S')
            {
                // The auxiliary PCC total collects the net value of every taxed service, whatever
                // the PCC regime.
                PvTot_Aux_Servicos += CNPUtils.RoundToCNPDecimal(itemSolicitacao.ValServico * itemSolicitacao.Quantidade - itemSolicitacao.ValDesconto, -2);
            }

            LTotais.Add(VCalculaIss);
            // ValTotal is the same net value as VVlServicoIss, quantity times unit price minus
            // discount, but rounded with Arredonda.
            VCalculaIss.ValTotal = (VCalculaIss.Qtde * VCalculaIss.ValUnitario).Arredonda(2) - VCalculaIss.ValDesconto;

            // Outside the cash regime, a taxed service adds its total to BasePccPisCofinsStTg only
            // when the transaction type has CalculaPisCofins set to 'S'.
            if (!vPisCofinsCaixa) // somente quando não é regime de caixa
            {
                if (Parametros.Impostos.FatTipoTransacao.CalculaPisCofins.GetValueOrDefault('N') == 'S')
                    if (vTribPisCofinsCsll == 'S')
                        BasePccPisCofinsStTg += VCalculaIss.ValTotal;
            }
        }

        // Holds one item per service in ServicosOs, in list order; an empty list gives an empty
        // result with the ISS totals at zero.
        return LTotais;
    }



    /// <summary>
    /// Calcula Iss retido
    /// </summary>
    public CalculaIssRetidoResult CalculaIssRetido(CalculaIssRetidoRequest request)
    {
        decimal result = 0;
        // The NF client data may be null. When present it can supply a client-specific withheld
        // ISSQN percent, which takes priority over the tax code.
        FechaOsDadosClienteNfModel fosDadosClienteNf = ObterDadosClienteNf(request.Empresa, request.ClienteNf, request.ClienteNfSer);

        // Resolves the effective tax code from the company, revenda, transaction, requested code,
        // client and presence indicator, without an NCM.
        int vCodTrib = this.funcoesGerais.RetornaCodTributacao(Empresa: request.Empresa, Revenda: request.Revenda, TipoTransacao: request.TransacaoNf, CodTributacao: request.CodTributacao, CodCliente: request.ClienteNf, Ncm: null, IndicadorPresenca: request.IndicadorPresenca);

        GerCodigoTributacaoModel model = GerCodigoTributacaoModulo.GetGerCodigoTributacao(request.Empresa, vCodTrib);
        GerRevendaAuxiliarModel dadosPecas = GerRevendaModulo.RetornaDadosPecas(request.Empresa, request.Revenda);
        
        // Rate selection: a positive client percent wins. Otherwise a tax code with operation "5"
        // gives its AliquotaISSQN, and operation "1" gives the revenda PctISSQN (0 when missing).
        // Any other operation leaves the rate at 0.
        if (fosDadosClienteNf != null && fosDadosClienteNf.PctIssqnRetido > Decimal.Zero)
            result = fosDadosClienteNf.PctIssqnRetido;
        else if (model != null)
        {
        if (model.OperacaoFiscal == "5")
            result = model.AliquotaISSQN;
        else
            if (model.OperacaoFiscal == "1" && dadosPecas != null)
            result = dadosPecas.PctISSQN.GetValueOrDefault(0);
        }

        // This check runs after the rate is chosen, so a missing tax code throws even when the
        // client percent alone would have supplied a rate.
        if (model == null)
            throw new BeltaroException($"[Erro 2963a] Cód Tributação [{vCodTrib}] para empresa [{Empresa}] não encontrado.\r\n Não foi possível calcular ISS");


        // The tax code's BaseICM is used as the percentage of the value that forms the ISS base.
        decimal pctBaseIssqn = model.BaseICM;
        // The base overwrites request.VlrServico, so the rounding call below works on the base and
        // the caller's request keeps it. For example, VlrServico 180 and VlrDesconto 20 give 200
        // at BaseICM 100 and 120 at BaseICM 60.
        decimal vBaseIssqn = request.VlrServico = (request.VlrServico + request.VlrDesconto) * pctBaseIssqn / 100;

        // A positive PctIssqnfm overrides every other rate source.
        if (request.PctIssqnfm.GetValueOrDefault(0) > 0)
            result = request.PctIssqnfm.GetValueOrDefault(0);

        // When a new positive rate differs from AliqIssqnRetAux, the aux rate is replaced, and
        // AjustaIssqnRetAux is cleared if an earlier positive aux rate existed. A zero rate leaves
        // both unchanged.
        if (request.AliqIssqnRetAux != result && result > 0)
        {
            if (request.AliqIssqnRetAux > 0)
                request.AjustaIssqnRetAux = false;

            request.AliqIssqnRetAux = result;
        }

        // Built from the request after these updates, then given the base and its percentage.
        var calculaIss = new CalculaIssRetidoResult(request);
        calculaIss.BaseIssRetido = vBaseIssqn;
        calculaIss.PercBaseIss= pctBaseIssqn;
        
        // Result is set only for a positive rate. ArredondamentoISSQN receives the revenda
        // rounding setting (null when no revenda data was found), plus the base and the rate as
        // doubles.
        if (result > 0)
        {
            calculaIss.Result = (decimal)funcoesGerais.ArredondamentoISSQN(dadosPecas?.ArredondaISSQN, request.VlrServico.ToDouble(), result.ToDouble());
        }

        return calculaIss;
    }
    /// <summary>
    /// Wrapper for use per row. It fills the request from the instance's company, revenda, NF
    /// clients, presence indicator and transaction, with no form rate and a zero aux rate. It
    /// returns the ISS value and passes the computed base back through the out parameter.
    /// </summary>
    private decimal CalculaIssRetido(decimal pVlrServico, decimal pVlrDesconto, int codTributacao, out decimal PBaseISSRetido)
    {
        var request = new CalculaIssRetidoRequest
        {
            Empresa = this.Empresa,
            Revenda = this.Revenda,
            VlrServico = pVlrServico,
            VlrDesconto =  pVlrDesconto,
            CodTributacao = codTributacao,
            ClienteNf = this.ClienteNf,
            ClienteNfSer = this.ClienteNfSer,
            IndicadorPresenca = this.PvIndicadorPresenca,
            TransacaoNf = this.TransacaoNF,
            PctIssqnfm = 0,
            AjustaIssqnRetAux = false,
            AliqIssqnRetAux = 0
        }; 

        var result = CalculaIssRetido(request);
        
        PBaseISSRetido = result.BaseIssRetido;
            
        return result.Result;
    }

    /// <summary>
    /// Grava o valor do Issqn retido proporcional aos serviços
    /// </summary>
    public decimal GravaValorISSRetido()
    {
        int nro_Solicitacao;
        // RBaseIss and RValIss first add up the rows, then are reused as the remaining differences
        // to distribute.
        decimal RBaseIss = 0;
        decimal RValIss = 0;
        decimal valor_total = 0;
        // Set from each row's discount while DescontoCondicional holds and left at zero otherwise;
        // the flag does not change inside the loop.
        decimal descontoIss = 0;

        foreach (var row in ServicosOs)
        {
            // Each row is reset before it is recalculated. When IncideIssRetido is not 'S' the row
            // keeps zeros and adds nothing to the sums.
            valor_total = CNPUtils.RoundToCNPDecimal(row.ValServico * row.Quantidade, -2) - row.ValDesconto;
            row.ValBaseISSQNRetido = 0;
            row.ValISSRetido = 0;

            if (Parametros.Impostos.IncideIssRetido.GetValueOrDefault('N') == 'S')
            {
                if (Request.DescontoCondicional.Value)
                    descontoIss = row.ValDesconto;

                // Same calculation as in ObterItensOsServicos, but here the base is kept only when
                // the computed ISS is non-zero.
                row.ValISSRetido = CalculaIssRetido(valor_total, descontoIss, row.CodigoTributacao,out decimal basISS);
 
                if (row.ValISSRetido != 0)
                    row.ValBaseISSQNRetido = basISS;

                // A line with a recorded base whose retained value comes out as zero gets a symbolic
                // 0.01 of retained ISS, so it still counts in the sum and can take part in the cent
                // distribution.
                if (row.ValBaseISSQNRetido.GetValueOrDefault().CompareValue(0, 0.01) != 0 && row.ValISSRetido.GetValueOrDefault().CompareValue(0, 0) == 0)
                    row.ValISSRetido = 0.01m;

                RBaseIss += row.ValBaseISSQNRetido.GetValueOrDefault();
                RValIss += row.ValISSRetido.GetValueOrDefault();
            }
        }

        // Distribution runs only when the totals from ObterItensOsServicos and the row sum are
        // both positive and differ, as judged by CompareValue with 0.005.
        if (TotIssRetido.CompareValue(0, 0.005) == 1 && RValIss.CompareValue(0, 0.005) == 1 && TotIssRetido.CompareValue(RValIss, 0.005) != 0)
        {
            #region Arredondamento do ISS retido
            // These are the remaining differences to spread in steps of 0.01. For example, a total
            // of 10.00 against a row sum of 9.98 leaves 0.02, so two eligible rows gain 0.01 each;
            // a row sum of 10.01 leaves -0.01, so one row loses 0.01.
            RBaseIss = CNPUtils.RoundToCNPDecimal(TotBaseIssRetido - RBaseIss, -2);
            RValIss  = CNPUtils.RoundToCNPDecimal(TotIssRetido - RValIss, -2);

            // The highest launch number stored for the OS bounds the walk; after it, the walk
            // wraps back to number 1.
            var nro_Solic = base.DbContext.ObterScalar<int>
            ("SELECT MAX(NRO_LANCAMENTO)                            \n" +
            $" FROM OFI_SERVICO_OS                                  \n"+
            $" WHERE EMPRESA = :Empresa                             \n" +
            $" AND REVENDA = :Revenda                               \n" +
            $" AND NRO_OS = :NroOs", new { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs }, DbTransaction);

            nro_Solicitacao = 1;
            // Cycles through launch numbers from 1 upward until the remaining ISS difference is
            // gone. Numbers with no row in ServicosOs, or whose row has no withheld ISS, are
            // skipped.
            while (RValIss.CompareValue(Decimal.Zero, 0.001) != 0)
            {
                if (nro_Solicitacao > nro_Solic)
                    nro_Solicitacao = 1;
                else
                {
                    //solicitação de serviço OS
                    FechaOsServicosOsModel solicitacao = ServicosOs.Find(s => s.NroLancamento == nro_Solicitacao);
                    if (solicitacao == null)
                    {
                        nro_Solicitacao++;
                        continue;
                    }

                    if (solicitacao.ValISSRetido.GetValueOrDefault().CompareValue(0, 0.01) == 0)
                    {
                        nro_Solicitacao++;
                        continue;
                    }

                    // Only rows whose TipoServicoOs equals the instance's TipoServicoOs take a
                    // cent. Each visit moves exactly 0.01 in the direction of the remainder's
                    // sign.
                    if (solicitacao.TipoServicoOs == TipoServicoOs)
                    {
                        if (solicitacao.ValISSRetido.GetValueOrDefault() > 0 && RValIss != 0)
                        {
                            if (RValIss.CompareValue(0, 0) == 1)
                            {
                                solicitacao.ValISSRetido = solicitacao.ValISSRetido + 0.01m;
                                RValIss -= 0.01m;
                            }
                            else
                            {
                                solicitacao.ValISSRetido = solicitacao.ValISSRetido - 0.01m;
                                RValIss += 0.01m;
                            }
                        }

                        // Writes the adjusted value onto the row with this launch number in
                        // ServicosOs.
                        if (ServicosOs.Exists(s => s.NroLancamento == nro_Solicitacao))
                        {
                            ServicosOs.Find(s => s.NroLancamento == nro_Solicitacao).ValISSRetido = solicitacao.ValISSRetido;
                        }

                        nro_Solicitacao++;
                    }
                    else
                    {
                        // For a row of another type, an empty TipoServicoOs restarts the walk at 1
                        // while a difference remains; any other type just moves on to the next
                        // number.
                        if (string.IsNullOrEmpty(solicitacao.TipoServicoOs.ToString()) && RValIss.CompareValue(0, 0.001) != 0)
                            nro_Solicitacao = 1;
                        else
                            nro_Solicitacao++;
                    }
                }
            }


            nro_Solicitacao = 1;
            // Same cyclic walk for the ISS base difference, applied to ValBaseISSQNRetido under
            // the same skip and type rules.
            while (RBaseIss.CompareValue(0, 0.001) != 0)
            {
                if (nro_Solicitacao > nro_Solic)
                {
                    nro_Solicitacao = 1;
                }
                else
                {
                    //solicitação de serviço OS
                    FechaOsServicosOsModel solicitacao = ServicosOs.Find(s => s.NroLancamento == nro_Solicitacao);
                    if (solicitacao == null)
                    {
                        nro_Solicitacao++;
                        continue;
                    }

                    if (solicitacao.ValBaseISSQNRetido.GetValueOrDefault().CompareValue(0, 0.01) == 0)
                    {
                        nro_Solicitacao++;
                        continue;
                    }

                    if (solicitacao.TipoServicoOs == TipoServicoOs)
                    {
                        if (solicitacao.ValBaseISSQNRetido.GetValueOrDefault() > 0 && RBaseIss != 0)
                        {
                            if (RBaseIss.CompareValue(0, 0) == 1)
                            {
                                solicitacao.ValBaseISSQNRetido = solicitacao.ValBaseISSQNRetido + 0.01m;
                                RBaseIss -= 0.01m;
                            }
                            else
                            {
                                solicitacao.ValBaseISSQNRetido = solicitacao.ValBaseISSQNRetido - 0.01m;
                                RBaseIss += 0.01m;
                            }
                        }

                        //atualiza grid memory, mas nao altera a base do iss jah contabilizada
                        if (ServicosOs.Exists(s => s.NroLancamento == nro_Solicitacao))
                        {
                            ServicosOs.Find(s => s.NroLancamento == nro_Solicitacao).ValBaseISSQNRetido = solicitacao.ValBaseISSQNRetido.GetValueOrDefault();
                        }
                        nro_Solicitacao++;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(solicitacao.TipoServicoOs.ToString()) && RValIss.CompareValue(0, 0.001) != 0)
                            nro_Solicitacao = 1;
                        else
                            nro_Solicitacao++;
                    }
                }
            }
            #endregion
        }


        // Rows are written back only when the withheld ISS across ServicosOs adds up to more than
        // zero; otherwise the reset values stay in memory only. Each update takes its parameters
        // from the row's own properties and matches on company, revenda, OS, launch number and
        // service.
        if (ServicosOs.Sum(s => s.ValISSRetido.GetValueOrDefault()) > 0)
            foreach (var servico in ServicosOs)
                this.DbContext.Execute("update OFI_SERVICO_OS " +
                                   $" set VAL_ISS_RETIDO = :ValISSRetido,\n" +
                                   $"     VAL_BASE_ISSQN_RETIDO = :ValBaseISSQNRetido\n" +
                                   $" where EMPRESA = :Empresa\n" +
                                   $" and REVENDA = :Revenda\n" +
                                   $" and NRO_OS = :NroOs\n" +
                                   $" and NRO_LANCAMENTO = :NroLancamento\n" +
                                   $" and SERVICO = :Servico ", servico, this.DbTransaction);

        // Returns the in-memory total after distribution.
        return ServicosOs.Sum(x => x.ValISSRetido) ?? Decimal.Zero;
    }

    public decimal GravaICMScomoDesconto()
    {
        // Only clients flagged for ICMS as discount trigger the calculation, and product ICMS is
        // included when the request has no positive OS number. PvValICMSComoDesconto is returned
        // either way, and this method leaves it untouched when the flag is off.
        if (Parametros.Cliente.IcmsComoDesconto.GetValueOrDefault('N') == 'S')
        {
            bool vCalcularICMSProd = false;

            if (Request.NroOs <= 0)
            {
                vCalcularICMSProd = true;
            }

            GravaICMScomoDesconto(vCalcularICMSProd);
        }
        return PvValICMSComoDesconto;
    }

    /// <summary>
    /// A legal entity ('J') whose service was done outside the revenda withholds INSS exactly when
    /// PCC applies. Otherwise, for any client type, both the client ReterInss flag and the service
    /// flag must be 'S'. For example, a 'J' client with both flags set, work done outside and PCC
    /// 'N' gets no INSS.
    /// </summary>
    private bool VerificaSeCalculaINSSRetido(char PFisJur, string PReterINSSServico, char? PReterINSS, char PTributaPCC, bool PServicoFeitoForaRevenda)
    {
        if (PFisJur == 'J')
        {
            if (PServicoFeitoForaRevenda)
            {
                if (PTributaPCC == 'S')
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (PReterINSS == 'S' && PReterINSSServico == "S")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        if (PReterINSS == 'S' && PReterINSSServico == "S")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private char TributaPCCServico(int Empresa, int Revenda, string TipoServico, long Contato, int NroOS, int pServico = -1)
    {
        // Starts from the INCIDE_CSLL flag of the NF client, read from the ClienteNfSer field
        // rather than a parameter.
        char vTribPisCofinsCsll = this.DbContext.ExecuteScalar<char>("SELECT INCIDE_CSLL\n" +
                                                                "FROM FAT_PESSOA_JURIDICA\n" +
                                                                $"WHERE CLIENTE = :ClienteNfSer", new { ClienteNfSer = ClienteNfSer }, DbTransaction);
        if (vTribPisCofinsCsll != 'S')
        {
            // When that flag is not 'S', a legal-entity client outside the Simples takes its
            // answer from the SERVICO_FEITO_FORA_REVENDA flag of the OS category.
            if (this.DbContext.ExecuteScalar<char>("SELECT FISJUR\n" +
                                                $"FROM FAT_CLIENTE\n" +
                                                $"WHERE CLIENTE = :ClienteNfSer", new { ClienteNfSer = ClienteNfSer }, DbTransaction) == 'J')
            {
                if (this.DbContext.ExecuteScalar<char>("SELECT ENQUADRADO_NO_SIMPLES\n" +
                                                $"FROM FAT_CLIENTE\n" +
                                                $"WHERE CLIENTE = :ClienteNfSer", new { ClienteNfSer = ClienteNfSer }, DbTransaction) != 'S')
                {
                    vTribPisCofinsCsll = this.DbContext.ExecuteScalar<char>("SELECT OCO.SERVICO_FEITO_FORA_REVENDA\n " +
                                                                 "FROM OFI_ORDEM_SERVICO OOS   \n"+
                                                                 "JOIN OFI_CATEGORIA_OS OCO ON (OOS.CATEGORIA_OS = OCO.CATEGORIA_OS\n"+
                                                                 "                          AND OOS.EMPRESA = OCO.EMPRESA\n"+
                                                                 "                          AND OOS.REVENDA = OCO.REVENDA)\n" +
                                                                $"WHERE OOS.EMPRESA = :Empresa\n" +
                                                                $"AND OOS.REVENDA = :Revenda\n" +
                                                                $"AND OOS.NRO_OS = :NroOS", new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS }, DbTransaction);
                }
            }

        }

        // A positive answer is then narrowed for a specific service, while the default -1 skips
        // this step. The service type's TRIBUTA_PISST_COFINSST_CSLL decides, and a 'N' there
        // becomes 'S' again when the service is marked TRIBUTA_SERVICO_DE_PCC and is requested on
        // a contact that this OS has services for.
        if (vTribPisCofinsCsll == 'S' && pServico != -1)
        {
            vTribPisCofinsCsll = this.DbContext.ExecuteScalar<char>("SELECT TRIBUTA_PISST_COFINSST_CSLL\n" +
                                                            $"FROM OFI_TIPO_SERVICO\n" +
                                                            $"WHERE EMPRESA = :Empresa\n" +
                                                            $"AND REVENDA = :Revenda\n" +
                                                            $"AND TIPO_SERVICO = :TipoServico", new { Empresa = Empresa, Revenda = Revenda, TipoServico = TipoServico }, DbTransaction);

            if (vTribPisCofinsCsll == 'N')
            {
                //util-3227 e-fiscal
                vTribPisCofinsCsll = this.DbContext.ExecuteScalar<char>("SELECT SER.TRIBUTA_SERVICO_DE_PCC\n" +
                                                                $"FROM OFI_SERVICO_SOLICITADO SS\n" +
                                                                $"LEFT JOIN OFI_SERVICO SER ON (SER.EMPRESA = SS.EMPRESA AND SER.SERVICO = SS.SERVICO)\n" +
                                                                $"WHERE SS.EMPRESA = :Empresa\n" +
                                                                $"AND SS.REVENDA = :Revenda\n" +
                                                                $"AND SS.CONTATO = :Contato\n" +
                                                                $"AND SS.SERVICO = :pServico\n" +
                                                                $"AND EXISTS (select 1 \n" +
                                                                $"             from OFI_SERVICO_OS oso\n" +
                                                                $"            where oso.empresa = ss.empresa\n" +
                                                                $"              and oso.revenda = ss.revenda\n" +
                                                                $"              and oso.nro_os  = :NroOS\n" +
                                                                $"              and oso.contato = ss.contato)\n" +
                                                                $"AND SER.TRIBUTA_SERVICO_DE_PCC = 'S'", new { Empresa = Empresa, Revenda = Revenda, Contato = Contato, pServico = pServico, NroOS = NroOS }, DbTransaction);
            }
        }


        // Any value other than 'S' maps to 'N'.
        if (vTribPisCofinsCsll != 'S')
            return 'N';

        return 'S';
    }
}
