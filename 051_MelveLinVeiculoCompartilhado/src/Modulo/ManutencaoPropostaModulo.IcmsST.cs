/*
 * Works out the substitution-tax (retained ICMS) values and the FCP-ST surcharge for a vehicle
 * proposal and writes them to VEI_NEGOCIACAO. It also builds SQL text for fiscal-operation
 * lookups, finds or clears a proposal's vehicle link, reads CRM ficha data and prepares proposal
 * data. CalculaValorICMSST loads the vehicle, the negotiation, the tax code, the base percentage
 * and the CFO flags in that order. It then takes one of two branches: copy retained values from
 * the purchase invoice, or compute them from the sale total. Each branch throws its confirmation
 * dialog before any UPDATE, so the repeated call after the user answers starts with nothing
 * written. Database access goes through the inherited DbContext, and PreparaProposta depends on
 * the instance's DadosProposta state.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.DTO.Models.Pecas;
using System.Linq;
using System;
using MelveLin.Pecas.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Computes the retained ICMS (substituição tributária) for the proposal's vehicle and,
        /// when the state requires it, the FCP-ST surcharge. Writes the results to VEI_NEGOCIACAO.
        /// Returns a status message. When a confirmation is needed, it throws BeltaroException
        /// carrying a yes/no dialog. The caller is expected to call again with the matching flag
        /// set to true after the user answers.
        /// </summary>
        public string CalculaValorICMSST(CalculaValorICMST request, bool perguntaSimNaoConsideraIcms = false, bool perguntaSimNaoModal = false)
        {
            //Logica da função V7
            int nrDecimais = 2;
            // Turns the stored rate into a fraction. With 2 decimals the rate is a plain
            // percentage, so 12 becomes 12 / 100 = 0.12. Any other precision divides by 10000
            // instead.
            int multiplicadorAliquota = -1;
            if (nrDecimais == 2)
            {
                multiplicadorAliquota = 100;
            }
            else
            {
                multiplicadorAliquota = 10000;
            }

            // These helpers are created on each call. negociacaoModulo both loads the negotiation
            // and, at the end, recalculates the negotiation's vehicle values through
            // edtValVeiculoChange.
            VeiVeiculoModulo veiculoModulo = new();
            VeiNegociacaoModulo negociacaoModulo = new();
            VeiVeiculoModel resultVeiculo = new();
            FuncoesGerais funcoesGerais = new();
            int? codTributacao = null;
            // These two start at 0, not null. If the lookups below find no row, the base
            // percentage in the estimate is 0 and the rate comparison "aliqIcmsRetido > 0" fails
            // instead of working on null.
            decimal? baseIcmsRetido = 0;
            decimal? aliqIcmsRetido = 0;
            decimal? aliqIcms = null;
            decimal? baseIcmsST = null;
            decimal? valIcmsST = null;
            // The sale total used as the taxable amount. For example, subtotal 100000 plus
            // accessories 5000 gives 105000.
            decimal valorTotal = (decimal)(request.ValSubTotal + request.ValAcessorios);
            // These stay null unless one of the two branches sets them. Null makes the later
            // "baseIcmsRetidoResult > 0" test false, which skips the FCP-ST step.
            decimal? baseIcmsRetidoResult = null;
            decimal? valIcmsRetidoResult = null;
            // Both flags default to 'N' and change only when the CFO row exists. Without that row
            // the computed branch can never run.
            char modalPreDolar = 'N';
            char modalCFOpST = 'N';
            // Without a vehicle code, resultVeiculo stays an empty model. The tax-code and
            // purchase-invoice lookups then run with its default field values.
            if (!string.IsNullOrEmpty(request.Veiculo))
            {
                resultVeiculo = veiculoModulo.ObterVeiculo(request.Empresa, request.Veiculo);
            }
            ObterVeiParametros(request.Empresa, request.Revenda);
            // Used only at the end, as input to edtValVeiculoChange after values were written.
            NegociacaoFaa resultNegociacao = negociacaoModulo.GetNegociacaoFaaUnica(request.Empresa, request.Revenda, request.Proposta, request.Negociacao);
            string queryCodTributacao = @"SELECT CODIGO_TRIBUTACAO CodigoTributacao,
                                                        OPERACAO_FISCAL OperacaoFiscal
                                                   FROM GER_CODIGO_TRIBUTACAO
                                                  WHERE EMPRESA = :empresa";
            // Loads every tax code of the company and picks, in memory, the first one equal to the
            // vehicle's TributaVeiculo. Find returns null when none matches, which leaves
            // codTributacao null.
            MelveLin.DTO.Models.Veiculo.RetornoCodigoTributacao resultCodTributacao = DbContext.ObterLista<RetornoCodigoTributacao>(queryCodTributacao, new { empresa = request.Empresa }).Find(x => x.CodigoTributacao == resultVeiculo.TributaVeiculo);
            if (resultCodTributacao != null)
            {
                codTributacao = resultCodTributacao.CodigoTributacao;
            }

            string queryGerCodTributacao = @"SELECT BASE_ICM BaseIcm,
                                                        OPERACAO_FISCAL OperacaoFiscal
                                                   from GER_CODIGO_TRIBUTACAO
                                                  where EMPRESA = :empresa
                                                    and CODIGO_TRIBUTACAO = :codigoTributacao";
            // If codTributacao is null, the SQL equality "CODIGO_TRIBUTACAO = null" matches no
            // row, so baseIcmsRetido keeps its initial 0. BASE_ICM is later treated as a
            // percentage of the sale total.
            RetornaBaseICM resultBaseICM = DbContext.Obter<RetornaBaseICM>(queryGerCodTributacao, new { empresa = request.Empresa, codigoTributacao = codTributacao });
            if (resultBaseICM != null)
            {
                baseIcmsRetido = resultBaseICM.BaseIcm;
            }

            queryGerCodTributacao = @"SELECT ALIQUOTA_ICMS AliquotaIcms,
                                            ICMS_RETIDO IcmsRetido,
                                            ANTECIPACAO Antecipacao,
                                            ICMS_RETIDO_SUBST IcmsRetidoSubst,
                                            SOMA_ICMS_RETIDO_NOTA SomaIcmsRetidoNota
                                       from FAT_CODFISCAL_OPERACAO
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and CODFISCAL_OPERACAO = :cfoST";
            // Reads the operation's ICMS rates and its substitution flags for the requested CFO at
            // this company and revenda.
            RetornoFatCodFiscal resultFatCodFiscal = DbContext.Obter<RetornoFatCodFiscal>(queryGerCodTributacao, new { empresa = request.Empresa, revenda = request.Revenda, cfoST = request.CFO });
            if (resultFatCodFiscal != null)
            {
                // Either anticipation or retained-substitution set to 'S' marks the operation as a
                // substitution-tax one. The computed branch also needs SomaIcmsRetidoNota = 'S'.
                if (resultFatCodFiscal.Antecipacao == 'S' || resultFatCodFiscal.IcmsRetidoSubst == 'S')
                {
                    modalCFOpST = 'S';
                }
                else
                {
                    modalCFOpST = 'N';
                }
                aliqIcms = (decimal)resultFatCodFiscal.AliquotaIcms;
                aliqIcmsRetido = (decimal)resultFatCodFiscal.IcmsRetido;
                if (resultFatCodFiscal.SomaIcmsRetidoNota == 'S')
                {
                    modalPreDolar = 'S';
                }
                else
                {
                    modalPreDolar = 'N';
                }
            }

            // When this company/revenda setting is on, the retained values are copied from the
            // vehicle's purchase invoice. This branch takes priority over the computed one even
            // when both CFO flags are 'S'.
            if (ObterBloqVerificaICMSRetido(request.Empresa, request.Revenda) == true)
            {
                // The first call stops here with a yes/no dialog, before anything is read or
                // written. This method does not receive which answer was chosen; the caller
                // decides whether to call again with the flag set to true.
                if (perguntaSimNaoConsideraIcms == false)
                {
                    var retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Considerar ICMS Retido da Compra?");
                    throw new BeltaroException("Operação necessita de confirmação", dialog: retorno);
                }
                string queryMovimentoCapaAux = @"SELECT VAL_BASE_ICM_RETIDO ValBaseIcmRetido, 
                                                    VAL_ICMS_RETIDO ValIcmsRetido
                                               from FAT_MOVIMENTO_CAPA
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and NUMERO_NOTA_FISCAL = :nroNotaFiscal
                                                and SERIE_NOTA_FISCAL = :serieNotaFiscal
                                                and TIPO_TRANSACAO = :tipoTransacao
                                                and CONTADOR = :contador";
                // The purchase invoice is found through the six entry-invoice keys stored on the
                // vehicle. Its company and revenda come from the vehicle, so they can differ from
                // the request's.
                RetornaMovimentoCapaAux resultMoveCapaAux = DbContext.Obter<RetornaMovimentoCapaAux>(queryMovimentoCapaAux, new { empresa = resultVeiculo.EmpresaNfentrada, revenda = resultVeiculo.RevendaNfentrada, nroNotaFiscal = resultVeiculo.NumeroNotaNfentrada, serieNotaFiscal = resultVeiculo.SerieNotaNfentrada, tipoTransacao = resultVeiculo.TipoTransacaoNfentrada, contador = resultVeiculo.ContadorNfentrada });
                if (resultMoveCapaAux != null)
                {
                    baseIcmsRetidoResult = resultMoveCapaAux.ValBaseIcmRetido;
                    valIcmsRetidoResult = resultMoveCapaAux.ValIcmsRetido;
                    // A null or negative retained value clears both the value and its base. For
                    // example, a base of 3000 with a value of -50 writes 0 and 0, so a negative
                    // amount is never stored.
                    if (valIcmsRetidoResult < 0 || valIcmsRetidoResult == null)
                    {
                        baseIcmsRetidoResult = 0;
                        valIcmsRetidoResult = 0;
                    }
                    // Written only when the invoice row exists. Either way this branch does not
                    // return, so control continues to the FCP-ST step.
                    base.DbContext.Execute(@" UPDATE VEI_NEGOCIACAO 
                                                 set BASE_SUBST_TRIBUT = :baseSubstTribut,
                                                     VALOR_SUBST_TRIBUT = :vlrSubstTribut
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and PROPOSTA = :proposta", new { baseSubstTribut = baseIcmsRetidoResult, vlrSubstTribut = valIcmsRetidoResult, empresa = request.Empresa, revenda = request.Revenda, proposta = request.Proposta });
                }
            }
            else if (modalCFOpST == 'S' && modalPreDolar == 'S')
            {
                // Adds the rate checks to the outer flags. If either rate is 0 or missing, nothing
                // is computed, the results stay null, and the FCP-ST step that follows skips its
                // calculation.
                if (modalCFOpST == 'S' && modalPreDolar == 'S' && aliqIcms > 0 && (aliqIcmsRetido > 0))
                {
                    // Same confirmation pattern as the purchase-invoice branch: the dialog is
                    // thrown before any write, and the caller repeats the call with
                    // perguntaSimNaoModal set to true.
                    if (perguntaSimNaoModal == false)
                    {
                        var retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Temporário");
                        throw new BeltaroException("Operação necessita de confirmação", dialog: retorno);
                    }
                    decimal? result1 = valorTotal;
                    decimal? result2 = aliqIcms / multiplicadorAliquota;
                    decimal? result3 = result1 * result2;
                    Math.Round(result3.Value, 2);
                    // The base is the sale total times BASE_ICM percent, rounded to 2 places with
                    // Math.Round's default to-even midpoint rule. For example, 105000 × 40 / 100 =
                    // 42000.00.
                    baseIcmsRetidoResult = Math.Round((valorTotal * ((baseIcmsRetido ?? 0) / 100)), 2);
                    result1 = baseIcmsRetidoResult;
                    result2 = aliqIcms / multiplicadorAliquota;
                    result3 = result1 * result2;
                    // The retained value is the base times the operation's ICMS rate, not the
                    // retained rate. For example, 42000.00 × 12 / 100 = 5040.00. A midpoint such
                    // as 0.125 rounds to 0.12.
                    valIcmsRetidoResult = Math.Round(result3.Value, 2);
                    // A result of zero or less clears both the base and the value, so only
                    // positive substitution amounts are written.
                    if (valIcmsRetidoResult <= 0)
                    {
                        baseIcmsRetidoResult = 0;
                        valIcmsRetidoResult = 0;
                    }
                    base.DbContext.Execute(@" UPDATE VEI_NEGOCIACAO 
                                                 set BASE_SUBST_TRIBUT = :baseSubstTribut,
                                                     VALOR_SUBST_TRIBUT = :vlrSubstTribut
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and PROPOSTA = :proposta", new { baseSubstTribut = baseIcmsRetidoResult, vlrSubstTribut = valIcmsRetidoResult, empresa = request.Empresa, revenda = request.Revenda, proposta = request.Proposta });

                    // After the write, the negotiation's vehicle values are recalculated and the
                    // method returns at once. This branch therefore never reaches the FCP-ST step.
                    negociacaoModulo.edtValVeiculoChange(resultNegociacao, resultVeiculo.Chassi, resultVeiculo.NovoUsado);
                    return ("Valores atualizados com sucesso");
                }
            }
            // Reached after the purchase-invoice branch, or when the computed branch did not
            // apply. The locals are doubles, so the decimal base is converted below.
            double fcpStAliq = 0;
            double fcpStBaseCalculo = 0;
            double fcpStValorCalc = 0;
            string queryVerificaEstado = @"SELECT FCP_PARTILHA_NT2021_04
                                                   from GER_ESTADO
                                                  where UF = :ufRevenda";
            // Only a state flagged 'S' does anything further. For every other state the method
            // reports that nothing was updated, whether or not the purchase-invoice branch already
            // wrote VEI_NEGOCIACAO.
            if ((DbContext.Obter<string>(queryVerificaEstado, new { ufRevenda = request.Uf })) == "S")
            {
                // A null or zero base, as left by a skipped or zero-cleared branch, skips the
                // surcharge. Recalculation and the success message below still follow.
                if (baseIcmsRetidoResult > 0)
                {
                    // The surcharge rate depends on company, revenda, CFO, client and the
                    // request's state.
                    fcpStAliq = funcoesGerais.RetornaAliqFCPSTNovo(request.Empresa, request.Revenda, request.CFO, request.Cliente, request.Uf);
                    if (fcpStAliq > 0)
                    {
                        fcpStBaseCalculo = (double)(double)baseIcmsRetidoResult;
                        // The surcharge is truncated toward zero, not rounded, so cents are
                        // dropped. For example, 1234.56 × 2 / 100 = 24.6912 becomes 24, and 42000
                        // × 2 / 100 gives 840.
                        fcpStValorCalc = Math.Truncate(fcpStBaseCalculo * (fcpStAliq / 100));
                        // Stores the surcharge value, its rate and its base together for the whole
                        // proposal's negotiation rows.
                        base.DbContext.Execute(@" UPDATE VEI_NEGOCIACAO 
                                                 set VAL_FCP_ST = :valFcpSt,
                                                     ALIQ_FCP_ST = :aliqFcpSt,
                                                     VAL_BCFCP_ST = :valBcFcpSt
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and PROPOSTA = :proposta", new { valFcpSt = fcpStValorCalc, aliqFcpSt = fcpStAliq, valBcFcpSt = fcpStBaseCalculo, empresa = request.Empresa, revenda = request.Revenda, proposta = request.Proposta });
                    }
                    else
                    {
                        // With no rate, nothing is written. The FCP-ST columns keep whatever they
                        // held before this call.
                        fcpStAliq = 0;
                        fcpStBaseCalculo = 0;
                        fcpStValorCalc = 0;
                    }
                }
                // Runs for any flagged state, even when no surcharge was written.
                negociacaoModulo.edtValVeiculoChange(resultNegociacao, resultVeiculo.Chassi, resultVeiculo.NovoUsado);
                return "Valores atualizados com sucesso";
            }
            return ("Nenhum valor foi atualizado");
        }
        #region método SQLFaturamento
        /// <summary>
        /// Returns SQL text only. Every form binds :empresa, :revenda, :uf and :operacaoFiscal. The
        /// vehicle form (filtro false) also needs :transacao. :categoria is needed when categoria
        /// is non-empty, and :codigoTributacao when codigoTributacao has a value. The caller must
        /// supply exactly the parameters the text ends up containing.
        /// </summary>
        private string SqlFaturamento(bool filtro, char novoUsado, string categoria, int? codigoTributacao)
        {
            string retorno = "";
            if (filtro)
            {
                // The general form: sale transactions ('S') without subtype at the given state and
                // fiscal operation, with no vehicle restriction and no transaction code.
                retorno = @"
                                   SELECT TT.UTILIZA_PECAS UtilizaPecas,
                                            CF.CODIGO_TRIBUTACAO_ORI CodigoTributacaoOri,
                                            TT.UTILIZA_VEICULOS UtilizaVeiculos,
                                            TT.UTILIZA_VEICULOS_NOVOS UtilizaVeiculosNovos,
                                            TT.UTILIZA_VEICULOS_USADOS UtilizaVeiculosUsados,
                                            TT.UTILIZA_OFICINA UtilizaOficina,
                                            TT.UTILIZA_DESPESAS UtilizaDespesas,
                                            TT.UTILIZA_DESCLIVRE UtilizaDescLivre,
                                            PCT_MARGEM_LUCRO_CFOP PctMargemLucro,
                                            CF.TIPO_TRANSACAO TipoTransacao,
                                            CF.UF Uf,
                                            CF.CATEGORIA Categoria,
                                            CF.CODIGO_TRIBUTACAO CodigoTributacao,
                                            CF.CODFISCAL_OPERACAO CodFiscalOperacao,
                                            CF.SITUACAO Situacao,
                                            CT.OPERACAO_FISCAL OperacaoFiscal,
                                            ST.DES_SITUACAO DesSituacao,
                                            CO.DES_CODFISCAL_OPERACAO DesCodfiscalOperacao,
                                            CO.ALIQUOTA_ICMS AliquotaIcms,
                                            CO.ICMS_RETIDO IcmsRetido,
                                            CO.ICMS_RETIDO_SUBST IcmsRetidoSubst,
                                            CO.SOMA_ICMS_RETIDO SomaIcmsRetido,
                                            CO.ARREDONDA_ICMS ArredondaIcms,
                                            CO.CODIGO_ECF CodigoEcf,
                                            CO.PAGA_COMISSAO PagaComissao,
                                            CO.ENVIA_GARANTIA EnviaGarantia,
                                            TT.DES_TIPO_TRANSACAO DesTipoTransacao,
                                            TT.TIPO Tipo,
                                            TT.SUBTIPO_TRANSACAO SubtipoTransacao,
                                            TT.ATUALIZA_DEMANDA AtualizaDemanda,
                                            TT.VALORIZACAO Valorizacao,
                                            TT.CALCULA_PIS_COFINS CalculaPisCofins,
                                            CC.DES_CATEGORIA_CLIENTE DesCategoriaCliente,
                                            CC.LINHA_RMP LinhaRMP,
                                            CC.LINHA_RMP_VW LinhaRMPVW,
                                            CC.CONHECIMENTO_FRETE ConhecimentoFrete,
                                            CC.OBJETIVO_VENDAS ObjetivoVendas,
                                            CC.PERDESCONTO PerDesconto,
                                            CC.INDICA_CONTRATO IndicaContrato,
                                            CC.VENDAS_REALIZADAS VendasRealizadas,
                                            CC.INDICA_SEGURADORA IndicaSeguradora,
                                            CC.ISS_RETIDO IssRetido,
                                            ES.NOME Nome,
                                            TT.ARMAZENAGEM Armazenagem
                                       FROM FAT_REF_CODIGO_FISCAL CF,
                                            GER_CODIGO_TRIBUTACAO CT,
                                            FAT_CODFISCAL_OPERACAO CO,
                                            FAT_TIPO_TRANSACAO TT,
                                            FAT_CATEGORIA_CLIENTE CC,
                                            VEI_SITUACAO ST,
                                            GER_ESTADO ES
                                       WHERE CF.EMPRESA = CO.EMPRESA
                                         AND CF.REVENDA = CO.REVENDA
                                         AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO
                                         AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                                         AND CF.CATEGORIA = CC.CATEGORIA
                                         AND CF.EMPRESA = ST.EMPRESA
                                         AND CF.SITUACAO = ST.SITUACAO
                                         AND CF.UF = ES.UF
                                         AND CF.EMPRESA = CT.EMPRESA
                                         AND CF.CODIGO_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO
                                         AND CF.EMPRESA = :empresa
                                         AND CF.REVENDA = :revenda
                                         AND TT.TIPO = 'S'
                                         AND CF.UF = :uf
                                         AND CT.OPERACAO_FISCAL = :operacaoFiscal
                                         AND TT.SUBTIPO_TRANSACAO = 'N' ";
                // An empty or null category adds no filter, so every category is returned.
                if (!string.IsNullOrEmpty(categoria))
                {
                    retorno += " AND CF.CATEGORIA = :categoria ";
                }
                if (codigoTributacao != null)
                {
                    // The join sets CF.CODIGO_TRIBUTACAO_ORI equal to CT.CODIGO_TRIBUTACAO, so
                    // this filter restricts the same value that the vehicle form filters through
                    // CF.
                    retorno += " AND CT.CODIGO_TRIBUTACAO = :codigoTributacao ";
                }
            }
            else
            {
                // The vehicle form also requires transactions that use vehicles and one specific
                // transaction code.
                retorno = @"SELECT TT.UTILIZA_PECAS UtilizaPecas,
                                            CF.CODIGO_TRIBUTACAO_ORI CodigoTributacaoOri,
                                            TT.UTILIZA_VEICULOS UtilizaVeiculos,
                                            TT.UTILIZA_VEICULOS_NOVOS UtilizaVeiculosNovos,
                                            TT.UTILIZA_VEICULOS_USADOS UtilizaVeiculosUsados,
                                            TT.UTILIZA_OFICINA UtilizaOficina,
                                            TT.UTILIZA_DESPESAS UtilizaDespesas,
                                            TT.UTILIZA_DESCLIVRE UtilizaDescLivre,
                                            PCT_MARGEM_LUCRO_CFOP PctMargemLucro,
                                            CF.TIPO_TRANSACAO TipoTransacao,
                                            CF.UF Uf,
                                            CF.CATEGORIA Categoria,
                                            CF.CODIGO_TRIBUTACAO CodigoTributacao,
                                            CF.CODFISCAL_OPERACAO CodFiscalOperacao,
                                            CF.SITUACAO Situacao,
                                            CT.OPERACAO_FISCAL OperacaoFiscal,
                                            ST.DES_SITUACAO DesSituacao,
                                            CO.DES_CODFISCAL_OPERACAO DesCodfiscalOperacao,
                                            CO.ALIQUOTA_ICMS AliquotaIcms,
                                            CO.ICMS_RETIDO IcmsRetido,
                                            CO.ICMS_RETIDO_SUBST IcmsRetidoSubst,
                                            CO.SOMA_ICMS_RETIDO SomaIcmsRetido,
                                            CO.ARREDONDA_ICMS ArredondaIcms,
                                            CO.CODIGO_ECF CodigoEcf,
                                            CO.PAGA_COMISSAO PagaComissao,
                                            CO.ENVIA_GARANTIA EnviaGarantia,
                                            TT.DES_TIPO_TRANSACAO DesTipoTransacao,
                                            TT.TIPO Tipo,
                                            TT.SUBTIPO_TRANSACAO SubtipoTransacao,
                                            TT.ATUALIZA_DEMANDA AtualizaDemanda,
                                            TT.VALORIZACAO Valorizacao,
                                            TT.CALCULA_PIS_COFINS CalculaPisCofins,
                                            CC.DES_CATEGORIA_CLIENTE DesCategoriaCliente,
                                            CC.LINHA_RMP LinhaRMP,
                                            CC.LINHA_RMP_VW LinhaRMPVW,
                                            CC.CONHECIMENTO_FRETE ConhecimentoFrete,
                                            CC.OBJETIVO_VENDAS ObjetivoVendas,
                                            CC.PERDESCONTO PerDesconto,
                                            CC.INDICA_CONTRATO IndicaContrato,
                                            CC.VENDAS_REALIZADAS VendasRealizadas,
                                            CC.INDICA_SEGURADORA IndicaSeguradora,
                                            CC.ISS_RETIDO IssRetido,
                                            ES.NOME Nome,
                                            TT.ARMAZENAGEM Armazenagem
                                       FROM FAT_REF_CODIGO_FISCAL CF,
                                            GER_CODIGO_TRIBUTACAO CT,
                                            FAT_CODFISCAL_OPERACAO CO,
                                            FAT_TIPO_TRANSACAO TT,
                                            FAT_CATEGORIA_CLIENTE CC,
                                            VEI_SITUACAO ST,
                                            GER_ESTADO ES
                                       WHERE CF.EMPRESA = CO.EMPRESA
                                         AND CF.REVENDA = CO.REVENDA
                                         AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO
                                         AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                                         AND CF.CATEGORIA = CC.CATEGORIA
                                         AND CF.EMPRESA = ST.EMPRESA
                                         AND CF.SITUACAO = ST.SITUACAO
                                         AND CF.UF = ES.UF
                                         AND CF.EMPRESA = CT.EMPRESA
                                         AND CF.CODIGO_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO
                                         AND CF.EMPRESA = :empresa
                                         AND CF.REVENDA = :revenda
                                         AND TT.TIPO = 'S'
                                         AND CF.UF = :uf
                                         AND CT.OPERACAO_FISCAL = :operacaoFiscal
                                         AND TT.SUBTIPO_TRANSACAO = 'N'
                                         AND TT.UTILIZA_VEICULOS = 'S'
                                         AND TT.TIPO_TRANSACAO = :transacao";
                // Only 'N' selects transactions for new vehicles. Any other value, including the
                // default char, selects used-vehicle transactions.
                if (novoUsado == 'N')
                {
                    retorno += " AND TT.UTILIZA_VEICULOS_NOVOS = 'S'";
                }
                else
                {
                    retorno += " AND TT.UTILIZA_VEICULOS_USADOS = 'S'";
                }
                if (!string.IsNullOrEmpty(categoria))
                {
                    retorno += " AND CF.CATEGORIA = :categoria ";
                }
                if (codigoTributacao != null)
                {
                    retorno += " AND CF.CODIGO_TRIBUTACAO_ORI = :codigoTributacao";
                }
            }
            // Both forms are ordered by operation description and then by CFO code.
            retorno += " ORDER BY CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO ";
            return retorno;
        }
        #endregion

        /// <summary>
        /// Busca proposta firm order ativa pelo veículo ou chassi, cujo chassi do pedido ainda não foi confirmado
        /// </summary>
        public ObterPropostaResumida ObterPropostaComVeiculoNaoConfirmado(int Empresa, string Veiculo, string Chassi)
        {
            // Without a vehicle code or a chassis there is nothing to match, so no query runs.
            if (string.IsNullOrEmpty(Veiculo) && string.IsNullOrEmpty(Chassi))
            {
                return null;
            }
            string sqlWhere = "";

            // Builds "VP.VEICULO = :Veiculo or VPO.CHASSI = :Chassi", or just one of the two
            // terms. The "or" is added only when both values are present.
            if (!string.IsNullOrEmpty(Veiculo))
            {
                sqlWhere += " VP.VEICULO = :Veiculo ";
            }

            if (!string.IsNullOrEmpty(sqlWhere) && !string.IsNullOrEmpty(Chassi))
            {
                sqlWhere += " or ";
            }

            if (!string.IsNullOrEmpty(Chassi))
            {
                sqlWhere += " VPO.CHASSI = :Chassi ";
            }

            // The OR clause is wrapped in parentheses so it cannot bypass the company, situation
            // and firm-order filters. The LEFT JOIN with COALESCE treats a proposal without an
            // order as unconfirmed, but a chassis match needs an order row.
            string sql = $@"SELECT 
                            VP.EMPRESA as Empresa, 
                            VP.REVENDA as Revenda, 
                            VP.CONTATO as Contato,
                            VP.PROPOSTA as Proposta,
                            VPO.PEDIDO as Pedido
                        FROM VEI_PROPOSTA VP
                             LEFT JOIN VEI_PEDIDO VPO ON(VP.EMPRESA = VPO.EMPRESA and VP.PEDIDO = VPO.PEDIDO)
                                                          WHERE VP.EMPRESA = :Empresa
                                                            AND ({sqlWhere})
                                                            AND VP.SITUACAO NOT IN('7', '8', '9')
                                                            AND COALESCE(VP.FIRM_ORDER, 'N') = 'S' 
                                                            AND COALESCE(VPO.CHASSI_CONFIRMADO, 'N') = 'N' ";

            // All three parameters are passed even when the clause uses only one of them.
            return DbContext.Obter<ObterPropostaResumida>(sql, new { Empresa = Empresa, Veiculo = Veiculo, Chassi = Chassi });
        }


        /// <summary>
        /// Atualiza o VEI_PROPOSTA setando VEICULO NULL
        /// </summary>
        public void RemoveVeiculoProposta(int Empresa, int Revenda, int Proposta)
        {
            // Clears the vehicle link on this one proposal only. The vehicle's own record is not
            // touched.
            string UPDATE_VEI_PROPOSTA = "Update VEI_PROPOSTA set VEICULO = null where EMPRESA = :Empresa and REVENDA = :Revenda and PROPOSTA = :Proposta";
            base.DbContext.Execute(UPDATE_VEI_PROPOSTA, new { Empresa = Empresa, Revenda = Revenda, Proposta = Proposta });
        }
        /// <summary>
        /// Reads the FICHA number of the CAC_FICHA row whose main contact is the given contact,
        /// within the company and revenda.
        /// </summary>
        public long ObterFichaSelrozo(int empresa, int revenda, long contato)
        {
            string sql = @"select FICHA
                              from CAC_FICHA
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CONTATO_PRINCIPAL = :contato";

            return DbContext.ObterScalar<long>(sql, new { empresa, revenda, contato });
        }
        public int ObterContatoLead(int empresa, int revenda, long contato)
        {
            // Follows ficha, then main contact, then contact form, and returns the contact's
            // FORMA_CONTATO. The inner joins give no row when the contact or its form record is
            // missing.
            string sql = @"select CFC.FORMA_CONTATO
                              from CAC_FICHA CF
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)
                             where CF.EMPRESA = :empresa
                               and CF.REVENDA = :revenda                               
                               and CF.CONTATO_PRINCIPAL = :contato";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato });
        }
        #region Prepara Proposta antes de chamar outros métodos onde precisam preparar a proposta
        /// <summary>
        /// Makes sure the proposal data and the contact's department link exist before other
        /// operations use the proposal.
        /// </summary>
        private void PreparaProposta(ManterPropostaRequest ManterProposta)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(ManterProposta.Empresa, ManterProposta.Revenda);

            string marca = gerRevendaModulo.Marca;

            // Data already on the instance is kept. Loading happens only when nothing has been
            // loaded yet, whichever contact the earlier load used.
            if (DadosProposta == null)
            {
                CarregaDadosProposta(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato);
            }

            // The null-conditional check skips the department update when loading left
            // DadosProposta null. Only a proposal number of exactly -1 triggers
            // AtualizaCacContatoDepartamento.
            if (DadosProposta?.Proposta == -1)
            {
                AtualizaCacContatoDepartamento(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato);
            }

        }
        #endregion
    }
}
