/*
 * Screen-event handlers for the vehicle receipt form. Each public method takes the values the form
 * sends, reads branch, customer, operation or parameter data, and returns a small result object
 * that tells the screen what to show, enable or fill. AlteraFornecedorNotaFiscal handles a
 * supplier change: it resolves the fiscal operation, then calls BuscaDadosFornecedor and
 * BuscaDepTransacao, which both write into the result instance it later returns.
 * SaidaCampoFornecedor chains VerificaNotaSomenteXML and BuscaConsumidorFinal over one shared
 * result. Because VerificaNotaSomenteXML runs first, its exception stops the consumer lookup from
 * running at all.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using MelveLin.Veiculo.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Application.Veiculos;
public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
{
    /// <summary>
    /// Builds the branch list for the NF import picker. Subtype 'S' lists only the request's
    /// company and keys each entry by company code. Any other subtype lists every row of
    /// GER_REVENDA, keys it by branch code and also carries the company/branch pair. Company 1,
    /// branch 3, name X gives the label "[ 1.3 ] X".
    /// </summary>
    public List<RetornaEmpresasFiliaisImportacaoNotaFiscalResult> RetornaEmpresasFiliaisImportacaoNotaFiscal(RetornaEmpresasFiliaisImportacaoNotaFiscalModel request)
    {
        List<RetornaEmpresasFiliaisImportacaoNotaFiscalResult> entidadeRetorno = new List<RetornaEmpresasFiliaisImportacaoNotaFiscalResult>();

        if (request.SubtipoTransacao == 'S')
        {
            foreach (var item in this.DbContext.ObterLista<RetornaEmpresasFiliaisModel>(@"select EMPRESA Empresa, REVENDA Revenda, RAZAO_SOCIAL RazaoSocial  from GER_REVENDA where EMPRESA = :Empresa ORDER BY EMPRESA",
                new
                {
                    Empresa = request.Empresa
                }))
            {
                var entidade = new RetornaEmpresasFiliaisImportacaoNotaFiscalResult
                {
                    CodigoSelecaoFormatado = item.Empresa,
                    RazaoSocialFormatada = $"[ {item.Empresa}.{item.Revenda} ] {item.RazaoSocial}",
                };
                entidadeRetorno.Add(entidade);
            }
        }
        else
        {
            foreach (var item in this.DbContext.ObterLista<RetornaEmpresasFiliaisModel>(@"select EMPRESA Empresa, REVENDA Revenda, RAZAO_SOCIAL RazaoSocial  from GER_REVENDA ORDER BY EMPRESA"))
            {
                var entidade = new RetornaEmpresasFiliaisImportacaoNotaFiscalResult
                {
                    CodigoSelecaoFormatado = item.Revenda,
                    RazaoSocialFormatada = $"[ {item.Empresa}.{item.Revenda} ] {item.RazaoSocial}",
                    EmpresaSelecionada = item.Empresa,
                    RevendaSelecionada = item.Revenda
                };
                entidadeRetorno.Add(entidade);
            }
        }

        return entidadeRetorno;
    }

    /// <summary>
    /// The modal title depends only on NfRefNotaCancel. The devolution caption is set only for
    /// subtype 'D' and is left unset for every other subtype.
    /// </summary>
    public RetornaLabelModalImportacaoNotaFiscalResult RetornaLabelImportacaoNotaFiscalRecebimentoVeiculos(RetornaLabelModalImportacaoNotaFiscalRequest request)
    {
        RetornaLabelModalImportacaoNotaFiscalResult entidade = new RetornaLabelModalImportacaoNotaFiscalResult();
        if (request.NfRefNotaCancel)
        {
            entidade.TituloModalImportacaoNotafiscal = "Informe N.F.cancelada indevidamente";
        }
        else
        {
            entidade.TituloModalImportacaoNotafiscal = "Selecione a nota fiscal de saída";
        }

        if (request.SubtipoTransacao == 'D')
        {
            entidade.CaptionDevolucao = "Como a transação selecionada é do subtipo [Devolução].Só é permitido selecionar a NF de Saída originada pela própria revenda.";
        }

        return entidade;
    }

    /// <summary>
    /// Returns false only when an evaluation is required for a used ('U') vehicle with a chassis
    /// and no matching vei_avaliacao row is found. Every other path returns true.
    /// </summary>
    public bool ValidaAvaliacao(VeiParametroGeralModel parametrosRevenda, char? novoUsado, string tipoTransacao, string chassi)
    {
        bool validaTransacao = true;
        bool retorno = true;

        if (string.IsNullOrEmpty(parametrosRevenda.TransacaoSemAvaliacao) == false && novoUsado is not null && novoUsado == 'U')
        {
            // This replaces TransacaoSemAvaliacao on the caller's parameter object with the
            // SeparaCodigos result plus ") ", so the object holds the reformatted text after the
            // call.
            parametrosRevenda.TransacaoSemAvaliacao = new FuncoesGerais().SeparaCodigos("FORNECEDOR", parametrosRevenda.TransacaoSemAvaliacao) + ") ";

            // This is a substring test on the formatted text. A transaction type found there
            // exempts the vehicle from the evaluation check.
            if (parametrosRevenda.TransacaoSemAvaliacao.Contains(tipoTransacao))
            {
                validaTransacao = false;
            }
        }

        // 'S' accepts any evaluation row for the chassis, while 'A' also demands SITUACAO = 'A'. A
        // new vehicle, an empty chassis or any other setting skips the query.
        if ((parametrosRevenda.AvaliacaoObrigatoria == 'S' || parametrosRevenda.AvaliacaoObrigatoria == 'A') && validaTransacao && novoUsado is not null && novoUsado == 'U' && !string.IsNullOrEmpty(chassi))
        {
            string parametros = "select chassi from vei_avaliacao where chassi = :chassi";
            if (parametrosRevenda.AvaliacaoObrigatoria == 'A')
            {
                parametros += " and SITUACAO = 'A'";
            }
            var avaliacao = this.DbContext.Obter<string>(parametros, new 
            {
                chassi = chassi
            });

            // A null result is taken as no evaluation on record, so the vehicle fails the check.
            if (avaliacao == null)
            {
                return false;
            }
        }

        return retorno;
    }

    public SaidaCheckboxNfRefNotaCancelResult SaidaCheckboxNfRefNotaCancel(SaidaCheckboxNfRefNotaCancelRequest request)
    {
        SaidaCheckboxNfRefNotaCancelResult entidade = new SaidaCheckboxNfRefNotaCancelResult();
        // The import button is enabled only when both flags are true.
        if (request.NfRefNotaCancel && request.ChamaImportaNota)
        {
            entidade.HabilitaBotaoImportar = true;
        }
        else
        {
            entidade.HabilitaBotaoImportar = false;
        }
        return entidade;
    }

    /// <summary>
    /// When the supplying source changes, the supplier becomes the customer linked to that source
    /// in FAT_FONTE; a source with no linked customer, or no source, keeps the request's supplier.
    /// </summary>
    public ComboBoxFonteFornecedoraAlteradaResult ComboBoxFonteFornecedoraAlterada(ComboBoxFonteFornecedoraAlteradaRequest request)
    {
        FatFontesFornecedorasModel fonte = null;
        if (request.FonteFornecedor.HasValue)
            fonte = new FatFonteModulo().GetFatFontesFornecedoras().Find(f => f.fonte == request.FonteFornecedor.Value);

        // Example: request supplier 10 and source 3, where source 3 is linked to customer 55,
        // returns 55. An unmatched or absent source returns 10.
        return new ComboBoxFonteFornecedoraAlteradaResult { Fornecedor = fonte?.cliente ?? request.Fornecedor };
    }

    /// <summary>
    /// Fills the in-transit defaults from the branch vehicle parameters, turning null numbers and
    /// null tax flags into 0; throws when the checkbox is not ticked.
    /// </summary>
    public ClickCheckboxRecVeiTransitoResult ClickCheckboxRecVeiTransito(int empresa, int revenda, bool RecVeiTransito)
    {
        if (RecVeiTransito)
        {
            var ret = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);
            return new ClickCheckboxRecVeiTransitoResult()
            {
                Fornecedor = ret.Fornecedor ?? 0,
                ViaTransporte = ret.ViaTransporte ?? 0,
                Departamento = ret.Departamento,
                FonteFornecedor = ret.Fonte,
                CategoriaVeiculo = ret.Categoria ?? 0,
                TipoComercializacaoVeiculo = ret.TipoComercializacao ?? (char)0,
                CodTributacaoVeiculo = ret.TributaVeiculo,
                TributaFreteVeiculo = ret.TributaFrete ?? 0,
                TributaSeguroVeiculo = ret.TributaSeguro ?? 0,
                TributaOpcionaisVeiculo = ret.TributaOpcionais ?? 0
            };
        }
        else
        {
            // Reaching this branch is treated as a screen error, not as an empty result.
            throw new BeltaroException("Parâmetros de recebimento de veiculo em trânsito somente disponíveis quando for marcada a checkbox");
        }
    }

    /// <summary>
    /// Operation data is reloaded only when transaction, CFO and taxation are all present.
    /// Otherwise the InfoOperacao sent with the request is used, and it is dereferenced below, so
    /// it must not be null. A null supplier is passed as 0.
    /// </summary>
    public AlteraFornecedorNotaFiscalResult AlteraFornecedorNotaFiscal(AlteraFornecedorNotaFiscalRequest request)
    {

        int consultaCliente = 0;

        if ((request.TransacaoOperacao != null) && (request.CodigoCfoOperacao != null) && (request.TributacaoOperacao != null))
        {
            var fatRefCodigoFiscalModulo = new FatRefCodigoFiscalModulo();
            request.InfoOperacao = fatRefCodigoFiscalModulo.RetornaOperacaoRecebimentoVeiculo(request.Empresa, request.Revenda, request.TransacaoOperacao, request.CodigoCfoOperacao.ToInt32OrDefault(), request.TributacaoOperacao.ToInt32OrDefault());
        }

        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        var ObterGerRevenda = gerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda);
        AlteraFornecedorNotaFiscalResult alteraFornecedorNotaFiscalResult = new AlteraFornecedorNotaFiscalResult();

        if (request.Fornecedor is not null)
        {
            consultaCliente = (int)request.Fornecedor;
        }

        // The helpers mutate alteraFornecedorNotaFiscalResult directly, so their returned value
        // can be ignored. Later assignments here override theirs.
        this.BuscaDadosFornecedor(ObterGerRevenda, request.InfoOperacao, request, alteraFornecedorNotaFiscalResult, consultaCliente);

        this.BuscaDepTransacao(alteraFornecedorNotaFiscalResult, request.TipoTransacao);
        alteraFornecedorNotaFiscalResult.Armazenagem = request.InfoOperacao.Armazenagem;
        alteraFornecedorNotaFiscalResult.SubtipoTransacao = request.InfoOperacao.SubtipoTransacao;

        // The import button is enabled for subtypes T, D and S.
        if (request.InfoOperacao.SubtipoTransacao == 'T' || request.InfoOperacao.SubtipoTransacao == 'D' || request.InfoOperacao.SubtipoTransacao == 'S')
        {
            alteraFornecedorNotaFiscalResult.HabilitaBotaoImportar = true;
        }

        // An explicit 'S' on the request wins. When the request value is null, the operation's
        // flag decides. A request value of 'N' with operation 'S' does not set the flag.
        if (request.CalculaPisCofinsOperacao == 'S' || (request.InfoOperacao.CalculaPisCofins == 'S' && request.CalculaPisCofinsOperacao is null))
        {
            alteraFornecedorNotaFiscalResult.CalcPisCofins = true;
        }

        if (ObterGerRevenda.IpiBasePis == 'S')
        {
            alteraFornecedorNotaFiscalResult.SomaIPI = true;
        }

        return alteraFornecedorNotaFiscalResult;
    }

    /// <summary>
    /// Fills supplier-dependent fields into the given result and returns that same instance.
    /// Customer details are fetched even for code 0, but NotaSomenteXML is copied only for a
    /// positive code.
    /// </summary>
    public AlteraFornecedorNotaFiscalResult BuscaDadosFornecedor(GerRevendaCompleto infoGerRevenda, OperacaoRecebimentoVeiculoModel infoOperacao, AlteraFornecedorNotaFiscalRequest request
        , AlteraFornecedorNotaFiscalResult result, int consultaCliente)
    {
        var fatClienteModulo = new FatClienteModulo();

        var infoCliente = fatClienteModulo.DetalhesCliente(consultaCliente);

        if (consultaCliente > 0)
        {
            result.NotaSomenteXML = infoCliente?.DadosCliente.NotaSomenteXml;
        }

        // The individual vehicle record flag needs both a record model on the branch and 'S' on
        // the operation.
        if (infoGerRevenda.ModeloFichaIndividual is not null)
        {
            if (infoOperacao.GerarFichaIndividual == 'S')
            {
                result.GerarFichaIndividualVeic = true;
            }
        }

        result.Situacao = infoOperacao.Situacao;

        if (infoOperacao.CalculaPisCofins == 'S' && request?.CalculaPisCofinsOperacao is null)
        {
            result.CalcPisCofins = true;
        }

        if (infoGerRevenda.IpiBasePis == 'S')
        {
            result.SomaIPI = true;
        }

        // Retained ICMS calculation is switched on for every supplier.
        result.CalcICMSRetido = true;

        return result;
    }

    /// <summary>
    /// The department is overwritten only when the transaction type maps to one. The field is
    /// enabled in exactly that case, because the assignment above makes both conditions equivalent.
    /// </summary>
    public void BuscaDepTransacao(AlteraFornecedorNotaFiscalResult result, string tipoTransacao)
    {
        var fatTipoTransacao = new FatTipoTransacaoModulo();
        int? deptoVeic = fatTipoTransacao.BuscaDeptoVeiculoPelaTransacao(tipoTransacao);

        if (deptoVeic is not null)
        {
            result.Departamento = deptoVeic;
        }

        if (result.Departamento is not null && deptoVeic is not null)
        {
            result.HabilitaCampoDepartamento = true;
        }
    }

    public SaidaCampoFornecedorResult SaidaCampoFornecedor(SaidaCampoFornecedorRequest request)
    {
        SaidaCampoFornecedorResult result = new SaidaCampoFornecedorResult();

        this.VerificaNotaSomenteXML(result, request);
        this.BuscaConsumidorFinal(result, request);

        return result;
    }

    /// <summary>
    /// Throws when a supplier is given whose NotaSomenteXML is 'S'. With no supplier, nothing is
    /// checked and UFCliente stays unset.
    /// </summary>
    public SaidaCampoFornecedorResult VerificaNotaSomenteXML(SaidaCampoFornecedorResult result, SaidaCampoFornecedorRequest request)
    {
        if (request.Fornecedor is not null)
        {
            if (request.NotaSomenteXML is not null)
            {
                if (request.NotaSomenteXML == 'S')
                {
                    throw new BeltaroException("Este fornecedor está configurado para que as notas sejam recebidas somente através de arquivo xml. Função: 384.");
                }
            }
        }

        if (request.Fornecedor is not null)
        {
            result.UFCliente = FuncoesGerais.RetornaUFCLiente(request.Empresa, request.Revenda, (int)request.Fornecedor);
        }
        return result;
    }

    public void BuscaConsumidorFinal(SaidaCampoFornecedorResult result, SaidaCampoFornecedorRequest request)
    {
        var fatClienteModulo = new FatClienteModulo();

        // With no supplier, no lookup happens and the existing ConsumidorFinalInterno value on the
        // result is kept.
        TransacaoSaidaVeiculosModel consumidorFinalResult = request.Fornecedor is not null
            ? fatClienteModulo.RetornaTransacaoSaidaVeiculos((int)request.Fornecedor)
            : null;

        // A found record sets the internal flag from whether ConsumidorFinal is present and resets
        // the presence indicator to 0.
        if (consumidorFinalResult is not null)
        {
            if (consumidorFinalResult.ConsumidorFinal is not null)
            {
                result.ConsumidorFinalInterno = true;
            }
            if (consumidorFinalResult.ConsumidorFinal is null)
            {
                result.ConsumidorFinalInterno = false;
            }

            result.IndicadorPresenca = 0;
        }
        if (result.ConsumidorFinalInterno)
        {
            result.ChkConsumidorFinal = true;
        }

        // The presence label is hidden on every supplier exit.
        // IndicadorPresencaClickRecebimentoVeiculos decides when to show it.
        result.LabelIndicadorPresença = false;
    }

    /// <summary>
    /// Shows the presence label only when the indicator is 0, the supplier's UF differs from the
    /// branch's UF, and the branch's USAR_PER_ACRESCIMO_PARTILHA is 'S'. Example: indicator 0,
    /// supplier SP, branch RJ and flag 'S' gives true. A null flag gives false.
    /// </summary>
    public IndicadorPresencaClickRecebimentoVeiculosResult IndicadorPresencaClickRecebimentoVeiculos(IndicadorPresencaClickRecebimentoVeiculosRequest request)
    {
        string ufClienteTabela = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(request.Fornecedor);
        IndicadorPresencaClickRecebimentoVeiculosResult result = new IndicadorPresencaClickRecebimentoVeiculosResult();
        var usarIndicadorPresencaRevenda = this.DbContext.ObterScalar<char?>(@"select USAR_PER_ACRESCIMO_PARTILHA
                                  from GER_REVENDA
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda ", new
        {
            Empresa = request.Empresa,
            Revenda = request.Revenda
        });


        if (request.IndicadorPresenca == 0 && ufClienteTabela != GerRevendaModulo.GetUF(request.Empresa, request.Revenda) && usarIndicadorPresencaRevenda == 'S')
        {
            result.LabelIndicadorPresença = true;
        }
        else
        {
            result.LabelIndicadorPresença = false;
        }

        return result;

    }
}
