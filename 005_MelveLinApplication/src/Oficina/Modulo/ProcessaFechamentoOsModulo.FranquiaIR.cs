/*
 * Computes how an OS deductible (franquia) is split between parts and services, works out the IR
 * withholding on parts and services and writes it back per line, removes ICMS-as-discount from
 * part lines, and updates Scania PMS solicitation and OS status. The methods share instance state:
 * Request, Parametros, PecasOs, ServicosOs, the totals fields, DbContext and DbTransaction.
 * CalculaValorDaFranquia replaces Request before calling ObterParametros and ObterItensOs, then
 * reads the totals those calls leave behind. ProcessarValorIR sums the tax, hands the result to
 * GravaValorIR to persist each line, and then calls ObterItensOs again.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils.CNPComponentes;



#endregion

namespace MelveLin.Application.Oficina.Modulo;

public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
{
    /// <summary>
    /// Splits model.ValFranquia between parts and services in proportion to their share of a base
    /// total. Example with CalcularFranquiaDesconto 'S', TotPecas 300, TotServicos 100 and every
    /// other term 0: the base is 400, parts get 200 * 75.00 / 100 = 150 and services 200 * 25.00 /
    /// 100 = 50. The percentage is rounded to two decimals before it is applied, so the two shares
    /// can differ from ValFranquia by cents.
    /// </summary>
    public EdtPerFranquiaModel CalculaValorDaFranquia(DadosFranquiaModel model)
    {
        // Overwrites any Request already held by this instance, so it must be assigned before
        // ObterParametros and ObterItensOs are called.
        Request = new ProcessaFechamentoOsRequest
        {
            Empresa = model.Empresa,
            Revenda = model.Revenda,
            NroOs = model.NroOs,
            Contato = model.Contato,
            TipoServicoOs = 'E',
            Usuario = model.Usuario,
            ClienteNf = model.ClienteEmissaoNf
        };
        ObterParametros();

        var itensOs = ObterItensOs();

        // Each share stays 0 when its own total is not positive.
        var tPecas = 0m;
        var tServicos = 0m;
        
        
        // Net totals subtract line discounts; the bruto totals below do not. Every total is
        // rounded to two decimals.
        TotPecas = itensOs
            .Where(x => x.Tipo == 'P')
            .Sum(x => x.Qtde * x.ValUnitario - x.ValDesconto)
            .Arredonda(2);

        TotBrutoPecas = itensOs
            .Where(x => x.Tipo == 'P')
            .Sum(x => x.Qtde * x.ValUnitario)
            .Arredonda(2);
        
        TotServicos = itensOs
            .Where(x => x.Tipo == 'S')
            .Sum(x => x.Qtde * x.ValUnitario - x.ValDesconto)
            .Arredonda(2);

        TotBrutoServicos = itensOs
            .Where(x => x.Tipo == 'S')
            .Sum(x => x.Qtde * x.ValUnitario)
            .Arredonda(2);
        
        
        // When TipoServicoOs is 'I', only part lines count toward TotGeral; otherwise every item's
        // ValTotal is summed.
        TotGeral = TipoServicoOs == 'I' ? itensOs.Where(x => x.Tipo == 'P').Sum(x => x.ValTotal) : itensOs.Select(x => x).Sum(x => x.ValTotal);

        var totGeralDesconto = 0m;
        // With CalcularFranquiaDesconto 'S', the base uses the discounted totals. Otherwise it
        // starts from TotGeral and adds the deductible itself, so the shares are taken from a
        // larger base.
        if (Parametros?.Oficina?.CalcularFranquiaDesconto == 'S')
        {
            totGeralDesconto = TotPecas + TotServicos + TotPCCCSLL + TotPCCPisCofinsST + TotIssRetido - PvTotICMSRetido - PvFCPST;
        }
        else
        {
            totGeralDesconto = TotGeral + model.ValFranquia + TotPCCCSLL + TotPCCPisCofinsST + TotIssRetido - PvTotICMSRetido - PvFCPST;
        }

        if (Parametros?.Oficina?.CalcularFranquiaDesconto == 'S')
        {
            // The 'S' branch weights shares by the net totals.
            if (TotPecas > 0)
            {
                tPecas = model.ValFranquia * ((TotPecas * 100) / totGeralDesconto).Arredonda(2) / 100;
            }

            if (TotServicos > 0)
            {
                tServicos = model.ValFranquia * ((TotServicos * 100) / totGeralDesconto).Arredonda(2) / 100;
            }
        }
        else
        {
            // Example for this branch: TotGeral 350, ValFranquia 50, TotBrutoPecas 300 and the
            // other terms 0 give a base of 400, so parts get 50 * 75.00 / 100 = 37.50.
            if (TotBrutoPecas > 0)
            {
                tPecas = model.ValFranquia * ((TotBrutoPecas.Value * 100) / totGeralDesconto).Arredonda(2) / 100;
            }

            if (TotBrutoServicos > 0)
            {
                tServicos = model.ValFranquia * ((TotBrutoServicos.Value * 100) / totGeralDesconto).Arredonda(2) / 100;
            }
        }


        // Tipo and TipoRateio are fixed values here and do not depend on the computed shares.
        var edtFranquia = new EdtPerFranquiaModel
        {
            Empresa = model.Empresa,
            Revenda = model.Revenda,
            Contato = model.Contato,
            NroOs = model.NroOs,
            Tipo = "PEÇA",
            TipoRateio = 1,
            ValFranquia = model.ValFranquia,
            ValorPeca = tPecas,
            ValorServico = tServicos
        };
        // The flag is "S" only when the combined shares are positive.
        edtFranquia.UtilizarValorFranquia = edtFranquia.ValorPeca + edtFranquia.ValorServico > 0 ? "S" : "N";
        return edtFranquia;
    }

    /// <summary>
    /// Returns the stored split unless a split exists and no longer adds up to ValFranquia.
    /// Example: ValFranquia 200 with stored shares of 150 and 40 sums to 190, so the split is
    /// recalculated. When both stored shares are 0, the stored data comes back with "N" and nothing
    /// is recalculated.
    /// </summary>
    public EdtPerFranquiaModel ObterPerFranquia(OsFranquiaModel model)
    {
        var dadosFranquia = ofiOrdemServicoModulo.ObterDadosFranquia(model.Empresa, model.Revenda, model.NroOs);
        var utilizarValorFranquia = dadosFranquia.ValFranquiaPecas + dadosFranquia.ValFranquiaServicos > 0 ? "S" : "N";
        if (utilizarValorFranquia == "S" && dadosFranquia.ValFranquia != (dadosFranquia.ValFranquiaPecas + dadosFranquia.ValFranquiaServicos))
        {
            return CalculaValorDaFranquia(dadosFranquia);
        }

        var edtFranquia = new EdtPerFranquiaModel
        {
            Empresa = dadosFranquia.Empresa,
            Revenda = dadosFranquia.Revenda,
            Contato = dadosFranquia.Contato,
            NroOs = dadosFranquia.NroOs,
            Tipo = "PEÇA",
            TipoRateio = 1,
            ValFranquia = dadosFranquia.ValFranquia,
            ValorPeca = dadosFranquia.ValFranquiaPecas,
            ValorServico = dadosFranquia.ValFranquiaServicos,
            UtilizarValorFranquia = utilizarValorFranquia
        };
        
        return edtFranquia;
    }

    /// <summary>
    /// Accumulates the IR withholding into PvTotalIR. Each line is rounded on its own before it is
    /// added. Example: a line of 1000 at a 1.5 rate adds 15.00.
    /// </summary>
    private decimal ProcessarValorIR()
    {
        PvTotalIR = 0;

        // Request.ClienteNf must have a value when the customer withholds on parts, because .Value
        // throws on null.
        if (Parametros.Cliente.ReterIr == 'S')
        {
            foreach (var pecaOs in PecasOs)
            {
                Decimal Total = pecaOs.Quantidade * pecaOs.ValUnitario - pecaOs.ValDesconto;

                if (Parametros.Revenda.BasePccTprodIcmsSt == 'S')
                    Total += pecaOs.ValorIcmsRetido;


                // The rate lookup uses the part's TipoCategoria and falls back to Identificacao
                // when that is null.
                PvTotalIR += (Total * (FuncoesGerais.BuscaAliquotaIR(Empresa, Revenda, Request.ClienteNf.Value,
                    pecaOs.TipoCategoria.GetValueOrDefault(pecaOs.Identificacao)) / 100)).RoundToCNPDecimal(-2);
            }
        }

        if (Parametros.Cliente.CliNfSerReterIr == 'S')
        {
            // Only services flagged TributaIr 'S' count toward the total.
            foreach (var servicoOs in ServicosOs.Where(x => x.TributaIr == 'S'))
            {
                Decimal Total = servicoOs.Quantidade * servicoOs.ValServico - servicoOs.ValDesconto;

                PvTotalIR += (Total * (FuncoesGerais.BuscaAliquotaIR(Empresa, Revenda, Request.ClienteNfSer.Value,
                    'S') / 100))
                    .RoundToCNPDecimal(-2);
            }
        }

        // A total below the dealer minimum is dropped entirely, so with a minimum of 10 a total of
        // 9.99 becomes 0.
        if (PvTotalIR < Parametros.Revenda.ValMinimoReterIrrf)
            PvTotalIR = 0;

        // A zero total makes GravaValorIR clear the IRRF on every line rather than leave older
        // values in place.
        GravaValorIR(PvTotalIR != 0);

        // Runs after the updates; its return value is not used here.
        ObterItensOs();

        return PvTotalIR;
    }

    /// <summary>
    /// Writes VAL_DESCONTO_IRRF for every part and service row inside DbTransaction. When pReterIR
    /// is false, every row is set to 0.
    /// </summary>
    private void GravaValorIR(bool pReterIR)
    {
        foreach (var pecaOs in PecasOs)
        {
            // One stock item can map to several OS rows, so each row returned for it is
            // recalculated and updated separately.
            var listaPecasOs = ObterPecasOsParaUpdate(pecaOs.ItemEstoque);
            foreach (var pecaOsUpdate in listaPecasOs)
            {
                if (pReterIR)
                {
                    if (Parametros.Cliente.ReterIr == 'S')
                    {
                        Decimal Total = pecaOsUpdate.Quantidade * pecaOsUpdate.ValUnitario - pecaOsUpdate.ValDesconto;

                        if (Parametros.Revenda.BasePccTprodIcmsSt == 'S')
                            Total += pecaOsUpdate.ValorIcmsRetido.GetValueOrDefault(0);

                        // Unlike ProcessarValorIR, this rate lookup uses the row's Tipo as the
                        // category argument.
                        pecaOsUpdate.ValDescontoIrrf = (Total * (FuncoesGerais.BuscaAliquotaIR(Empresa, Revenda,
                            Request.ClienteNf.Value, pecaOsUpdate.Tipo) / 100))
                            .RoundToCNPDecimal(-2);
                    }
                    else
                    {
                        pecaOsUpdate.ValDescontoIrrf = 0;
                    }
                }
                else
                {
                    pecaOsUpdate.ValDescontoIrrf = 0;
                }

                // The update is keyed by NRO_LANCAMENTO within the OS, and the row object itself
                // is passed as the parameter source.
                const string sqlUpdatePecaOs =
                    @"UPDATE OFI_PECA_OS SET VAL_DESCONTO_IRRF = :ValDescontoIrrf
                                          WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda
                                            AND NRO_OS = :NroOs
                                            AND NRO_LANCAMENTO = :NroLancamento";

                DbContext.Execute(sqlUpdatePecaOs, pecaOsUpdate, DbTransaction);
            }
        }

        //Servicos
        foreach (var servicoOs in ServicosOs)
        {
            // Cleared first, so a service that does not tributa IR, or any service when
            // withholding is off, is written as 0.
            servicoOs.ValDescontoIrrf = 0;

            if (pReterIR)
            {
                if (Parametros.Cliente.CliNfSerReterIr == 'S')
                {
                    Decimal Total = servicoOs.Quantidade * servicoOs.ValServico - servicoOs.ValDesconto;

                    if (servicoOs.TributaIr == 'S')
                        servicoOs.ValDescontoIrrf = (Total * (FuncoesGerais.BuscaAliquotaIR(Empresa, Revenda,
                            Request.ClienteNfSer.GetValueOrDefault(), 'S') / 100)).RoundToCNPDecimal(-2);
                }
            }

            // Every service row is updated, including rows left at 0.
            const string sqlUpdateServicoOs =
                @"UPDATE OFI_SERVICO_OS SET VAL_DESCONTO_IRRF = :ValDescontoIrrf
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND NRO_OS = :NroOs
                                   AND NRO_LANCAMENTO = :NroLancamento
                                   AND SERVICO = :Servico";
            DbContext.Execute(sqlUpdateServicoOs, servicoOs, DbTransaction);
        }
    }

    /// <summary>
    /// Saves the ICMS exemption reason and flag for a contact and always returns the same
    /// confirmation text. If the contact's origin is 'P', that origin replaces the one passed in.
    /// </summary>
    public string GravaMotivoDesonerado(int empresa, int revenda, long contato, string origem, int? motivoDesoneracao, char? descontarIcmsDesonerado)
    {
        char? origemContato = atendimentoOficina.RetornaOrigemContato(empresa, revenda, contato);
        if (origemContato == 'P')
        {
            origem = origemContato.ToString();
        }
        // Read before the save, so the check below compares the new choice with the values that
        // were stored before this call.
        var dadosIcmsDesonerado = informacoesAdicionais.AtendimentoDadosIcmsDesonerado(empresa, revenda, contato, origem);

        informacoesAdicionais.GravaMotivoDesonerado(empresa, revenda, contato, origem, motivoDesoneracao, descontarIcmsDesonerado);
        // ICMS is removed from the discounts only when the flag changes to 'N' from a stored 'S'.
        if (descontarIcmsDesonerado == 'N' && dadosIcmsDesonerado.DescontarValorICMSDesoneradoNota == 'S')
        {
            RemoveICMSComoDesconto(empresa, revenda, contato, origem);
        }

        return "Motivo gravado com sucesso!";
    }
    /// <summary>
    /// Loads the contact's OS and rewrites discounts on part lines that carry ICMS as a discount.
    /// origem must be non-empty because its first character becomes TipoServicoOs. A contact with
    /// no OS gets NroOs 0.
    /// </summary>
    private void RemoveICMSComoDesconto(int empresa, int revenda, long contato, string origem)
    {
        var dados = new ProcessaFechamentoOsRequest
        {
            Empresa = empresa,
            Revenda = revenda,
            NroOs = new OrdemServicoModulo().ObterNroOs(empresa, revenda, contato).GetValueOrDefault(),
            Contato = contato,
            TipoServicoOs = origem[0],
            DescontarValorICMSDesoneradoNota = 'N'
        };

        // Populates the shared state read below, including Request and PecasOs.
        InicializaProcessaFechamentoOs(dados);

        var semPeca = false;
        // Without an OS number, the rows are taken from the requested parts instead of the OS
        // parts.
        if (Request.NroOs <= 0) 
        {
            semPeca = true;
        }

        foreach (var pecaOs in PecasOs)
        {
            List<FechaOsPecasOsParaUpdateModel> listaPecasOs;
            if (semPeca)
            {
                listaPecasOs = ObterPecasSolicitadaParaUpdate(pecaOs.ItemEstoque);
            }
            else
            {
                listaPecasOs = ObterPecasOsParaUpdate(pecaOs.ItemEstoque);
            }

            foreach (var pecaOsUpdate in listaPecasOs)
            {

                if (pecaOsUpdate.ValIcmsComoDesconto > 0)
                {
                    // Removes the ICMS-as-discount portion and keeps only the percentage discount,
                    // calculated on the line value. The same amount is written to the request,
                    // order and quote tables so they stay consistent.
                    pecaOsUpdate.ValDesconto = 0;
                    if (pecaOsUpdate.PerDesconto > 0)
                    {
                        // Example: quantity 2, unit price 50 and 10 percent give a discount of
                        // 10.00.
                        pecaOsUpdate.ValDesconto = Math.Round(pecaOsUpdate.Quantidade * pecaOsUpdate.ValUnitario * (pecaOsUpdate.PerDesconto/100),2);
                    }

                    const string sqlUpdatePecaSol =
                        @"UPDATE OFI_PECA_SOLICITADA set VAL_DESCONTO = :ValDesconto
                                                where EMPRESA = :Empresa
                                                and REVENDA = :Revenda
                                                and CONTATO = :Contato
                                                and NRO_SOLICITACAO = :NroSolicitacao
                                                and NRO_LANCAMENTO = :NroLancamentoSol ";
                    DbContext.Execute(sqlUpdatePecaSol, pecaOsUpdate, DbTransaction);

                    const string sqlUpdatePecaOs =
                        @"UPDATE OFI_PECA_OS set VAL_DESCONTO = :ValDesconto
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and NRO_OS = :NroOs
                                                   and NRO_LANCAMENTO = :NroLancamento
                                                   and ITEM_ESTOQUE = :ItemEstoque ";
                    DbContext.Execute(sqlUpdatePecaOs, pecaOsUpdate, DbTransaction);

                    const string sqlUpdatePecaOrc =
                        @"UPDATE OFI_PECA_ORCAMENTO SET VAL_DESCONTO = :ValDesconto
						                     WHERE EMPRESA = :Empresa
					                           AND REVENDA = :Revenda
					                           AND CONTATO = :Contato
					                           AND NRO_SOLICITACAO = :NroSolicitacao
					                           AND NRO_LANCAMENTO = :NroLancamentoSol ";
                    DbContext.Execute(sqlUpdatePecaOrc, pecaOsUpdate, DbTransaction);
                }
            }
        }
    }

    /// <summary>
    /// Returns an extra SQL filter on the solicitation number, but only for brand "SCA" with a
    /// maintenance contract; otherwise it returns an empty string. The alias is placed directly
    /// before the column name, so callers pass it with its separator or pass an empty string.
    /// </summary>
    private string RetornaCondicaoSolPmsScania(string aliasSolicitacao)
    {

        var condicao = "";
        if (Parametros.Revenda.Marca == "SCA")
        {
            
            if (Request.ScaContratoManutencao.GetValueOrDefault('N') == 'S')
            {
                condicao = $" and {aliasSolicitacao}NRO_SOLICITACAO = {Request.NroSolicitacao} ";
            }
        }
   
        return condicao;
    }

    /// <summary>
    /// Clears the front-counter pending flag on the current solicitation and, when
    /// EncerrarOsPorSolicitacaoScania allows it, also sets SITUACAO_NF to 'F'. The OS PMS status,
    /// user, date and transaction are updated only after this.
    /// </summary>
    private void AtualizaSituacaoTipoServicoPmsNaOS()
    {
        bool encerrarOsScania = funcoesGerais.EncerrarOsPorSolicitacaoScania(Empresa, Revenda);
        string sql = $@"update OFI_SOLICITACAO
                           set PEND_FRENTE_CAIXA = 'N'
                              {(encerrarOsScania ? $", SITUACAO_NF = 'F'" : "")}
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and CONTATO = :Contato
                           and NRO_SOLICITACAO = :NroSolicitacao";
        DbContext.Execute(sql, new { Empresa, Revenda, Contato, Request.NroSolicitacao }, DbTransaction);

        sql = @"select count(1)
                      from OFI_SOLICITACAO OS
                     where OS.EMPRESA = :Empresa
                       and OS.REVENDA = :Revenda
                       and OS.CONTATO = :Contato
                       and OS.NRO_SOLICITACAO <> :NroSolicitacao
                       and COALESCE(OS.PEND_FRENTE_CAIXA,'N') = 'S'";

        // A null count is treated as 0. The OS is updated only when no other solicitation of the
        // contact is still pending.
        int? solPendentesFrenteCaixa = DbContext.ObterScalar<int?>(sql, new { Empresa, Revenda, Contato, Request.NroSolicitacao }, DbTransaction);
        if (solPendentesFrenteCaixa.GetValueOrDefault(0) <= 0)
        {
            sql = $@"update OFI_ORDEM_SERVICO
                           set SERVICO_PMS_SCANIA = :Situacao,
                               USU_FECHAMENTO_PMS_SCANIA = :Usuario,
                               DTA_FECHAMENTO_PMS_SCANIA = :DataFechamento,
                               TRANSACAO_GARANTIA = :TransacaoNF
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS = :NroOs";
                            DbContext.Execute(sql, new { Empresa, Revenda, NroOs, Situacao = 8, Usuario, DataFechamento = DateTime.Now, TransacaoNF }, DbTransaction);
        }
    }

    /// <summary>
    /// Returns a new list, so callers can add or remove entries without changing PecasOs.
    /// </summary>
    public List<FechaOsPecasOsModel> RetornaListaPecasOs()
    {
        var listaPecas = new List<FechaOsPecasOsModel>();
        listaPecas.AddRange(PecasOs);
        return listaPecas;
    }

    /// <summary>
    /// Same as the parts list: a new list filled from ServicosOs.
    /// </summary>
    public List<FechaOsServicosOsModel> RetornaListaServicosOs()
    {
        var listaServicos = new List<FechaOsServicosOsModel>();
        listaServicos.AddRange(ServicosOs);
        return listaServicos;
    }

}
