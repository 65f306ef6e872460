/*
 * Works out ICMS for the charges on an invoice header (packaging, financing charges, freight and
 * insurance) and validates the header's customer or supplier fields. Each charge handler does the
 * same thing: it looks up a rate from the charge's fiscal operation code, then passes the charge
 * value to CalculaICMS. CalculaICMS splits that value into taxed base, exempt, other and
 * reduced-base difference, and the handler writes those figures back onto the request. Each
 * handler returns that same request object. FornecedorNotaExit relies on VerificaNotaSomenteXML
 * and VerificaCliForInativo to reject suppliers that cannot take a manual entry invoice.
 * BuscaPecaNFS builds a selection grid of invoice headers, and AlteraValorNfReferencial clears an
 * invoice's reference to another invoice.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Faturamento.Modulo;

public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
{

    /// <inheritdoc cref="IFatMovimentoCapaModulo.EmbalagemCFOExit(EmbalagemCFOExitRequest)"/>
    public EmbalagemCFOExitResult EmbalagemCFOExit(EmbalagemCFOExitRequest request)
    {
        // The note parameters are loaded before any check. Only TributaEncargos is used here, as
        // the tax code passed to CalculaICMS.
        RetornaParametrosNotaModel parametrosNota = new GerRevendaModulo().RetornaParametrosNota(request.Empresa, request.Revenda);
        bool substituicao = false;

        // A rate that is already filled, even zero, means the charge was calculated before. In
        // that case every ICMS field is left as it came in.
        if (!request.AliqIcmsEmbalagem.HasValue)
        {
            if (request.CfopIcmsEmbalagem.HasValue)
            {
                // The rate field stays empty here. It is filled only when a rate is found for the
                // code, so a failed lookup returns no rate.
                decimal? aliquota = new FatCodfiscalOperacaoModulo().RetornaALiquotaICMS(request.Empresa, request.Revenda, request.CfopIcmsEmbalagem ?? 0);
                if (aliquota.HasValue)
                {
                    // The rate is stored before the FreteUsaCodtrbutItem check. With that flag 'S'
                    // the request comes back with the new rate but no base or tax values.
                    request.AliqIcmsEmbalagem = (double)aliquota.Value;
                    decimal vlrContabil = request.ValEmbalagem ?? decimal.Zero;
                    if (request.FreteUsaCodtrbutItem.GetValueOrDefault() != 'S')
                    {
                        // These start at zero because CalculaICMS adds to the exempt and other
                        // amounts instead of assigning them. If the tax code is not found, the
                        // base stays at zero.
                        decimal baseIcm = 0,
                                valIsento = 0,
                                valOutros = 0,
                                valIcmReduzido = 0;
                        decimal aliquotaIcms = (decimal)(request.AliqIcmsEmbalagem ?? 0d);
                        decimal valorICMS = CalculaICMS(request.Empresa, request.BaseCalculoReduzida == 'S', vlrContabil, ref valIsento, ref valOutros, ref baseIcm, ref aliquotaIcms, ref valIcmReduzido, "E", parametrosNota.TributaEncargos, ref substituicao);
                        // CalculaICMS already rounds the tax. This is a second rounding through
                        // the same helper before the value is stored.
                        valorICMS = (decimal)CNPUtils.RoundToCNP((double)valorICMS);

                        request.BaseIcmsEmbalagem = baseIcm;
                        request.ValIcmsEmbalagem = valorICMS;
                        request.ValIcmsIsentoEmbalagem = valIsento;
                        request.ValIcmsOutrosEmbalagem = valOutros;
                        request.DifIcmsRedEmbalagem = valIcmReduzido;
                    }
                }
            }
        }

        return request;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.EncargosCFOExit(EncargosCFOExitRequest)"/>
    public EncargosCFOExitResult EncargosCFOExit(EncargosCFOExitRequest request)
    {
        // Same flow as EmbalagemCFOExit. The amount comes from ValEncargosFinanceiros and the tax
        // code from TributaEncargos.
        RetornaParametrosNotaModel parametrosNota = new GerRevendaModulo().RetornaParametrosNota(request.Empresa, request.Revenda);
        bool substituicao = false;

        // This follows the same rule as the packaging charge: it recalculates only when the
        // financing charge rate is empty. The rate stays empty until the lookup finds one.
        if (!request.AliqIcmsEncFinanceiro.HasValue)
        {
            if (request.CfopIcmsEncFinanceiro.HasValue)
            {
                // The code passed is the financing charge's own fiscal operation code. A null code
                // never gets here because of the check above.
                decimal? aliquota = new FatCodfiscalOperacaoModulo().RetornaALiquotaICMS(request.Empresa, request.Revenda, request.CfopIcmsEncFinanceiro ?? 0);
                if (aliquota.HasValue)
                {
                    request.AliqIcmsEncFinanceiro = (double)aliquota.Value;
                    decimal vlrContabil = request.ValEncargosFinanceiros ?? decimal.Zero;
                    // The freight flag also controls this charge. When it is 'S', only the rate is
                    // set.
                    if (request.FreteUsaCodtrbutItem.GetValueOrDefault() != 'S')
                    {
                        decimal baseIcm = 0,
                                valIsento = 0,
                                valOutros = 0,
                                valIcmReduzido = 0;
                        decimal aliquotaIcms =  (decimal)(request.AliqIcmsEncFinanceiro ?? 0d);
                        // The exempt, other and base amounts are local zeros, so the results below
                        // hold only this charge's figures, not sums from other charges.
                        decimal valorICMS = CalculaICMS(request.Empresa, request.BaseCalculoReduzida == 'S', vlrContabil, ref valIsento, ref valOutros, ref baseIcm, ref aliquotaIcms, ref valIcmReduzido, "E", parametrosNota.TributaEncargos, ref substituicao);

                        valorICMS = (decimal)CNPUtils.RoundToCNP((double)valorICMS);

                        request.BaseIcmsEncFinanceiro = baseIcm;
                        request.ValIcmsEncFinanceiro = valorICMS;
                        request.ValIcmsIsentoEncFinanceiro = valIsento;
                        request.ValIcmsOutrosEncFinanceiro = valOutros;
                        request.DifIcmsRedEncFinanceiro = valIcmReduzido;
                    }
                }
            }
        }

        return request;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.FreteCFOExit(FreteCFOExitRequest)"/>
    public FreteCFOExitResult FreteCFOExit(FreteCFOExitRequest request)
    {
        // The freight handler takes its tax code from TributaFrete rather than TributaEncargos.
        RetornaParametrosNotaModel parametrosNota = new GerRevendaModulo().RetornaParametrosNota(request.Empresa, request.Revenda);
        bool substituicao = false;

        if (!request.AliqIcmsFrete.HasValue)
        {
            if (request.CfopIcmsFrete.HasValue)
            {
                decimal? aliquota = new FatCodfiscalOperacaoModulo().RetornaALiquotaICMS(request.Empresa, request.Revenda, request.CfopIcmsFrete ?? 0);
                if (aliquota.HasValue)
                {
                    request.AliqIcmsFrete = (double)aliquota.Value;
                    decimal vlrContabil = request.ValIcmsFrete ?? decimal.Zero;
                    if (request.FreteUsaCodtrbutItem.GetValueOrDefault() != 'S')
                    {
                        decimal baseIcm = 0,
                                valIsento = 0,
                                valOutros = 0,
                                valIcmReduzido = 0;
                        decimal aliquotaIcms =  (decimal)(request.AliqIcmsFrete ?? 0d);
                        // substituicao may be set to true by CalculaICMS, but this handler never
                        // reads it, so a retained ICMS flag is lost.
                        decimal valorICMS = CalculaICMS(request.Empresa, request.BaseCalculoReduzida == 'S', vlrContabil, ref valIsento, ref valOutros, ref baseIcm, ref aliquotaIcms, ref valIcmReduzido, "E", parametrosNota.TributaFrete, ref substituicao);

                        valorICMS = (decimal)CNPUtils.RoundToCNP((double)valorICMS);

                        request.BaseIcmsFrete = baseIcm;
                        request.ValIcmsFrete = valorICMS;
                        request.ValIcmsIsentoFrete = valIsento;
                        request.ValIcmsOutrosFrete = valOutros;
                        request.DifIcmsRedFrete = valIcmReduzido;
                    }
                }
            }
        }

        return request;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.SeguroCFOExit(SeguroCFOExitRequest)"/>
    public SeguroCFOExitResult SeguroCFOExit(SeguroCFOExitRequest request)
    {
        // The insurance handler uses TributaSeguro as its tax code. Otherwise it runs the same
        // steps as the freight handler.
        RetornaParametrosNotaModel parametrosNota = new GerRevendaModulo().RetornaParametrosNota(request.Empresa, request.Revenda);
        bool substituicao = false;

        if (!request.AliqIcmsSeguro.HasValue)
        {
            if (request.CfopIcmsSeguro.HasValue)
            {
                decimal? aliquota = new FatCodfiscalOperacaoModulo().RetornaALiquotaICMS(request.Empresa, request.Revenda, request.CfopIcmsSeguro ?? 0);
                if (aliquota.HasValue)
                {
                    request.AliqIcmsSeguro = (double)aliquota.Value;
                    decimal vlrContabil = request.ValIcmsSeguro ?? decimal.Zero;
                    if (request.FreteUsaCodtrbutItem.GetValueOrDefault() != 'S')
                    {
                        decimal baseIcm = 0,
                                valIsento = 0,
                                valOutros = 0,
                                valIcmReduzido = 0;
                        decimal aliquotaIcms = (decimal)(request.AliqIcmsSeguro ?? 0d);
                        decimal valorICMS = CalculaICMS(request.Empresa, request.BaseCalculoReduzida == 'S', vlrContabil, ref valIsento, ref valOutros, ref baseIcm, ref aliquotaIcms, ref valIcmReduzido, "E", parametrosNota.TributaSeguro, ref substituicao);

                        valorICMS = (decimal)CNPUtils.RoundToCNP((double)valorICMS);

                        request.BaseIcmsSeguro = baseIcm;
                        request.ValIcmsSeguro = valorICMS;
                        request.ValIcmsIsentoSeguro = valIsento;
                        request.ValIcmsOutrosSeguro = valOutros;
                        request.DifIcmsRedSeguro = valIcmReduzido;
                    }
                }
            }
        }

        return request;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.CalculaICMS(int, bool, decimal, ref decimal, ref decimal, ref decimal, ref decimal, ref decimal, string, int?, ref bool)"/>
    public decimal CalculaICMS(int empresa, bool baseCalculoReduzida, decimal valor,
                               ref decimal valIsento, ref decimal valOutros, ref decimal valBase,
                               ref decimal aliqICMS, ref decimal icmsReduzido, string tipoTransacao,
                               int? codtributacao, ref bool icmsRetido)
    {
        // The split depends on the tax code's OperacaoFiscal. '1' taxes part or all of the value,
        // '3' moves all of it to other, and any other value moves all of it to exempt.
        decimal baseIcms;
        char? operacaoFiscal = null;
        bool substituicao = false;
        decimal valorICMS = 0;
        // icmsReduzido is reset on every call. valIsento and valOutros are not reset, so a caller
        // that reuses them adds to earlier totals.
        icmsReduzido = 0;

        // If no code record is found, the method returns zero tax. It also leaves valBase,
        // valIsento, valOutros and icmsRetido as they were.
        GerCodigoTributacaoCompletoModel codigoTributacao = new GerCodigoTributacaoModulo().ObterCodigoTributacao(empresa, codtributacao);

        if (codigoTributacao != null)
        {
            baseIcms = codigoTributacao.BaseIcm;
            operacaoFiscal = codigoTributacao.OperacaoFiscal;
            substituicao = codigoTributacao.Substituicao == 'S';

            if (operacaoFiscal == '1')
            {
                // The tax uses the unrounded base. For value 1000, base percent 60 and rate 18,
                // this gives 1000 × 60 / 100 × 0.18 = 108.00.
                valorICMS = (decimal)CNPUtils.RoundToCNP((double)(valor * baseIcms / 100 * (aliqICMS / 100)), 2);

                // baseIcms changes here from a percentage to an amount. In the example above it
                // becomes 600, and the code below relies on that.
                baseIcms = valor * baseIcms / 100;
                baseIcms = (decimal)CNPUtils.RoundToCNP((double)baseIcms);

                valBase = baseIcms;

                // A reduced base applies only when the caller asks for it and the code taxes less
                // than 100 percent. In that case the full value is reported as base, and the tax
                // lost to the reduction is recorded.
                if (baseCalculoReduzida && codigoTributacao.BaseIcm < 100)
                {
                    valBase = valor;
                    // Example: round(1000 × 0.18) = 180, minus 108 = 72. aliqICMS is passed by ref
                    // but is only read, never changed.
                    icmsReduzido = (decimal)CNPUtils.RoundToCNP(CNPUtils.RoundToCNP((double)(valBase * (aliqICMS / 100))) - (double)valorICMS);

                    // BcredIsenOut decides where the untaxed 400 goes. 'O' sends it to other, and
                    // anything else, including null, sends it to exempt.
                    if ((codigoTributacao.BcredIsenOut ?? 'N') == 'O')
                    {
                        valOutros += valor - baseIcms;
                    }
                    else
                    {
                        valIsento += valor - baseIcms;
                    }
                }
                else
                {
                    // With a full 100 percent base, valor minus baseIcms is zero, so nothing is
                    // added to exempt.
                    valIsento += valor - baseIcms;
                }

                // icmsRetido is written only on the taxed path. For operations '3' and others, the
                // caller's value stays as it was.
                icmsRetido = substituicao;
            }
            else
            {
                if (operacaoFiscal == '3')
                {
                    // No tax is due on this path, and valBase is not touched, so callers keep
                    // whatever base they passed in.
                    valOutros += valor;
                }
                else
                {
                    valIsento += valor;
                }
            }
        }

        return valorICMS;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.ValidaClienteNfDespesas(ValidaClienteNfDespesasRequest)"/>
    public ValidaClienteNfDespesasResult ValidaClienteNfDespesas(ValidaClienteNfDespesasRequest request)
    {
        var result = new ValidaClienteNfDespesasResult()
        {
            Cliente = request.Cliente,
        };

        // A null customer is looked up as code 0. That code is expected to find nothing and fall
        // into the error below.
        var cliente = new FatClienteModulo().GetCliente(request.Cliente ?? 0);

        if (cliente == null)
        {
            // Status 412 marks a failed precondition. Other checks in this class use the same
            // code.
            throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", statusCode: 412);
        }

        result.NomeCliente = cliente.NomeCliente;

        return result;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.InfoAdicionalNota(InfoAdicionalNotaRequest)"/>
    public InfoAdicionalNotaResult InfoAdicionalNota(InfoAdicionalNotaRequest request) 
    {
        InfoAdicionalNotaResult resultado = new InfoAdicionalNotaResult();
        // The contact is the only required input. Freight-by value is copied through without any
        // check.
        if (!request.Contato.HasValue)
        {
            throw new BeltaroException("Contato não informado!", statusCode: 412);
        }

        // The origin is always 'P', whatever the request holds.
        resultado.Origem = 'P';
        resultado.Contato = request.Contato;
        resultado.FretePorConta = request.FretePorConta;

        return resultado;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.FornecedorNotaExit(FornecedorNotaExitRequest)"/>
    public FornecedorNotaExitResult FornecedorNotaExit(FornecedorNotaExitRequest request)
    {
        var resultado = new FornecedorNotaExitResult();
        // These defaults are copied first, so a request with no customer returns them unchanged.
        resultado.BaseCalculoReduzida = request.BaseCalculoReduzida;
        resultado.Previsao = request.Previsao;

        if (request.Cliente != null)
        {
            // The second argument is null here. GetCliente in ValidaClienteNfDespesas is a
            // different lookup.
            var cliente = new FatClienteModulo().GetFatCliente(request.Cliente.Value, null);
            if (cliente == null)
            {
                throw new BeltaroException("Nenhum cliente identificado!", statusCode: 412);
            }

            // The XML-only check runs before the inactive check. A supplier that is both XML-only
            // and inactive gets the XML error.
            VerificaNotaSomenteXML(request.Cliente, cliente.NotaSomenteXml == 'S');
            VerificaCliForInativo(request.Cliente, cliente.CliforInativo == 'S');

            FatPessoaJuridicaModel pessoaJuridica = new FatPessoaJuridicaModulo().ObterPessoaJuridica(request.Cliente.Value);

            // A missing legal-entity record, or a null BcReduz, turns off reduced base and sets it
            // to 'N'. The user then cannot choose it.
            if (pessoaJuridica == null || (pessoaJuridica.BcReduz ?? 'N') == 'N')
            {
                resultado.BaseCalculoReduzidaEnabled = false;
                resultado.BaseCalculoReduzida = 'N';
            }
            else
            {
                resultado.BaseCalculoReduzidaEnabled = true;
                resultado.BaseCalculoReduzida = pessoaJuridica.BcReduz;
            }

            // The forecast flag is reduced to two values. Null or 'N' gives 'N', and any other
            // character gives 'S'.
            resultado.Previsao = (cliente.TituloPrevisao ?? 'N') == 'N' ? 'N' : 'S';
        }

        return resultado;
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.VerificaNotaSomenteXML(int?, bool)"/>
    public void VerificaNotaSomenteXML(int? cliente, bool notaSomenteXML)
    {
        // A null customer never throws, whatever the flag says. Both checks only take effect once
        // a customer is chosen.
        if (cliente != null && notaSomenteXML)
        {
            throw new BeltaroException("Este fornecedor está configurado para que as notas sejam recebidas somente através de arquivo xml. Função: 384.", statusCode: 412);
        }
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.VerificaCliForInativo(int?, bool)"/>
    public void VerificaCliForInativo(int? cliente, bool clienteInativo)
    {
        // The inactive flag matters only with a customer present. FornecedorNotaExit calls this
        // after the XML-only check.
        if (cliente != null && clienteInativo)
        {
            throw new BeltaroException("Cliente/Fornecedor Inativo. Nota de entrada não pode ser realizada para esse Cliente/Fornecedor.", statusCode: 412);
        }
    }

    /// <inheritdoc cref="IFatMovimentoCapaModulo.BuscaPecaNFS(SelRegistroBuscarNFS)"/>
    public MelveLin.Utils.CNPComponentes.SelRegistro BuscaPecaNFS(SelRegistroBuscarNFS request)
    {
        // Only the invoice number is required. A null series becomes an empty quoted string in the
        // WHERE clause.
        if (!request.NumeroNotaFiscal.HasValue)
        {
            throw new BeltaroException("Preencha o Numero da Nota Fiscal.", statusCode: 412);
        }

        // Single choice with string keys. The key is made of four fields joined by ';', and
        // records are split by ','. The grid shows five columns, including the date, which is not
        // part of the key.
        MelveLin.Utils.CNPComponentes.SelRegistro Sel = new()
        {
            fMultiplaEscolha = false,
            fChaveTipoString = true,
            fCampoChave = "Número;Série;Transação;Ordem",
            fSeparadorCampo = ";",
            fSeparadorRegistro = ",",
            fCommandText =@$"SELECT NUMERO_NOTA_FISCAL,
                                                 SERIE_NOTA_FISCAL,
                                                 TIPO_TRANSACAO,
                                                 DTA_ENTRADA_SAIDA,
                                                 CONTADOR
                                            FROM FAT_MOVIMENTO_CAPA
                                           WHERE NUMERO_NOTA_FISCAL = {request.NumeroNotaFiscal}
                                             AND SERIE_NOTA_FISCAL = '{request.SerieNotaFiscal?.Replace("'", "''")}'",
            Colunas = new string[] { "Número", strSerie, "Transação", "Data", "Ordem" },
            fSelecionados = request.Selecionados
        };
        // The query runs here, and the filled selection object is returned for the caller to read.
        Sel.execute();
        return Sel;
    }

        /// <summary>
        /// Clears the reference to another invoice by resetting all four NF_REFERENCIAL columns to
        /// zero or empty. The row is matched on company, branch, transaction type, number, series
        /// and counter.
        /// </summary>
        public bool AlteraValorNfReferencial(FatMovimentoCapaBaseModel pFiltro, System.Data.IDbTransaction transaction = null)
        {
            //Validação dos parametros
            ValidationParameter(new ValidationParameterFatMovimentoCapaRequestModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                Contador = pFiltro.Contador
            });

            // Transaction type and series are checked here, not by ValidationParameter. A blank
            // value would match no row.
            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException(strTipoTransacao, statusCode: 412);

            // A zero number is rejected after the shared validation. Error texts come from the
            // class's message fields.
            if (pFiltro.NumeroNotaFiscal == 0)
                throw new BeltaroException(strNumeroNotaFiscal, statusCode: 412);

            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException(strSerieNotaFiscal, statusCode: 412);


            //Monta query
            string sqlUpdate = @"UPDATE FAT_MOVIMENTO_CAPA SET NF_REFERENCIAL_NOTA = 0,
                                    NF_REFERENCIAL_SERIE='', 
                                    NF_REFERENCIAL_TRANSACAO='',
                                    NF_REFERENCIAL_CONTADOR=0 
                                    WHERE EMPRESA = :Empresa
                                                AND REVENDA = :Revenda
                                                AND TIPO_TRANSACAO = :TipoTransacao
                                                AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                AND CONTADOR = :Contador";
            // The optional transaction is passed to Execute, so a caller can include this update
            // in a larger unit of work.
            int recordsAffected = DbContext.Execute(sqlUpdate, pFiltro, transaction: transaction);
            // True only when at least one row was updated. False means no header matched the six
            // key values.
            return recordsAffected > 0;
        }
}
