/*
 * Fills vehicle-receipt import data from fiscal-note vehicle lines or from a single chosen
 * vehicle, and looks up NCM tax percentages. DefineCamposDosVeiculos goes through each note line
 * and copies its tax totals into the shared result and its per-vehicle tax figures into a new
 * VeiculosNota. It then works out which stored vehicle the line refers to and runs a fixed chain
 * of helper methods on it before appending it to result.VeiculosNota.
 * SelecionarVeiculosParaImportar runs the same helper chain for one vehicle named in the request,
 * with no note behind it. ImportaAliquotaNcm reads PIS, COFINS and import-tax percentages from the
 * fiscal classification of an NCM code.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// request.InfoOperacao must end up set, either beforehand or by the lookup below, because
        /// every pass of the loop reads its SubtipoTransacao. The header fields of result are
        /// reassigned on each pass, so after the loop they hold the values of the last vehicle
        /// line, while each line adds its own VeiculosNota.
        /// </summary>
        private void DefineCamposDosVeiculos(List<FatMovimentoVeiculoModel> listaVeiculos, ImportarNotaFiscalRecebimentoVeiculosResult result, RetornaImportacaoNotaFiscalRecebimentoVeiculosResult infoNotaFiscal, ImportarNotaFiscalRecebimentoVeiculosRequest request)
        {
            // Exclusive upper bound on the PIS base percentage for the reduced base to apply: a
            // PctBasePis of 60 qualifies, but 100 or 0 does not.
            int percReducaoMinPis = 100;

            // The operation is looked up only when transaction, CFOP code and taxation are all
            // given; otherwise whatever InfoOperacao the request already carries is kept.
            if (request.TransacaoOperacao != null && request.CodigoCfoOperacao != null && request.TributacaoOperacao != null)
            {
                request.InfoOperacao = new MelveLin.Faturamento.Modulo.FatRefCodigoFiscalModulo().RetornaOperacaoRecebimentoVeiculo(request.Empresa, request.Revenda,
                                                                                                                            request.TransacaoOperacao,
                                                                                                                            request.CodigoCfoOperacao.ToInt32OrDefault(),
                                                                                                                            request.TributacaoOperacao.ToInt32OrDefault());
            }

            // Brand, e-commerce flag and revenda parameters depend only on empresa and revenda, so
            // they are read once before the loop and shared by every vehicle line.
            var marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            // Any answer other than 'S' is normalised to 'N', so later code only tests for 'S'.
            char prmEcommerceDrabetix = new MelveLin.Fabrica.Drabetix.Modulo.NisParametroModulo().UtilizaEcommerce(request.Empresa, request.Revenda) == 'S' ? 'S' : 'N';
            var parametrosRevenda = new MelveLin.Veiculo.Modulo.VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);


            // An empty list leaves result untouched, and VeiculosNota stays null if it was null.
            foreach (FatMovimentoVeiculoModel veiculoNota in listaVeiculos)
            {
                var veiculosNota = new VeiculosNota();
                // Purchase value excludes optionals: a ValTotal of 100000 with ValOpcionais of
                // 5000 gives 95000. The same figure is also stored per vehicle further down.
                result.ValCompra = veiculoNota.ValTotal - veiculoNota.ValOpcionais;
                result.ValorDesconto = veiculoNota.ValDesconto;
                result.ValorFrete = veiculoNota.ValFrete;
                result.ValorSeguro = veiculoNota.ValSeguro;
                result.ValICMSDesonerado = veiculoNota.IcmsDesonerado;

                // A motive of zero or less is stored as null rather than copied.
                if (infoNotaFiscal.MotivoDesoneracao > 0)
                {
                    result.MotivoICMSDesonerado = infoNotaFiscal.MotivoDesoneracao;
                }
                else
                {
                    result.MotivoICMSDesonerado = null;
                }

                result.BaseIpi = veiculoNota.ValBaseIpi;
                result.ValorIpi = veiculoNota.ValIpi;

                result.BaseIcms = veiculoNota.ValBaseIcms;
                // Reading Value requires AliquotaIcms to be non-null, so a line without an ICMS
                // rate throws here.
                result.PercIcms = (decimal)veiculoNota.AliquotaIcms.Value;
                result.ValorIcms = veiculoNota.ValIcms;

                result.BaseIcmsRetido = veiculoNota.ValBaseIcmsRetido;
                result.ValorIcmsRetido = veiculoNota.ValIcmsRetido;
                result.BaseIcmsRetidoARecolher = veiculoNota.BaseIcmsretArecolher;
                result.ValorIcmsRetidoARecolher = veiculoNota.ValorIcmsretArecolher;
                result.BCOperProp = veiculoNota.BcOperPropria;


                // Per-vehicle FCP, interstate ICMS sharing, freight/insurance ICMS and
                // financial-charge figures are copied straight from the note line. The blocks
                // further down fill a different set of VeiculosNota properties.
                veiculosNota.BaseFECOPVeiculo = veiculoNota.ValBcFcp;
                veiculosNota.ValorFECOPVeiculo = veiculoNota.ValIcmsCombPobreza;
                veiculosNota.BaseFCPSTVeiculo = veiculoNota.ValBcfcpSt;
                veiculosNota.ValorFCPSTVeiculo = veiculoNota.ValFcpSt;
                veiculosNota.BaseICMSUFDestVeic = veiculoNota.ValBcicmsUfDest;
                veiculosNota.ValorIntUFDestVeic = veiculoNota.ValIcmsPartilUfDest;
                veiculosNota.ValorIntUFRemVeic = veiculoNota.ValIcmsPartilUfRem;
                veiculosNota.BaseFECOPVeiculo = veiculoNota.ValBcFcp;
                veiculosNota.AliqFECOPVeiculo = veiculoNota.AliqIcmsCombPobre;
                veiculosNota.ValorFECOPVeiculo = veiculoNota.ValIcmsCombPobreza;
                veiculosNota.BaseFCPSTVeiculo = veiculoNota.ValBcfcpSt;
                veiculosNota.AliqFCPSTVeiculo = veiculoNota.AliqFcpSt;
                veiculosNota.ValorFCPSTVeiculo = veiculoNota.ValFcpSt;
                veiculosNota.BaseICMSUFDestVeic = veiculoNota.ValBcicmsUfDest;
                veiculosNota.AliqIntUFDestVeic = veiculoNota.AliqIcmsUfDestino;
                veiculosNota.ValorIntUFDestVeic = veiculoNota.ValIcmsPartilUfDest;
                veiculosNota.AliqIntUFEnvVeic = veiculoNota.AliqIcmsUfEnvolvi;
                veiculosNota.ValorIntUFRemVeic = veiculoNota.ValIcmsPartilUfRem;
                veiculosNota.BaseIcmsFseeVeic = veiculoNota.BaseIcmsFsee;
                veiculosNota.ValIcmsFreteSeguroVeic = veiculoNota.ValIcmsFreteSeguro;
                veiculosNota.ValIsentoFseeVeic = veiculoNota.ValIsentoFsee;
                veiculosNota.ValOutrosFseeVeic = veiculoNota.ValOutrosFsee;
                veiculosNota.EncFinanceirosVeic = veiculoNota.ValEncargosFinanceiros;

                // PIS and COFINS here come from the note line's tax-substitution fields.
                result.BasePis = veiculoNota.ValBasePisSubtributaria;
                result.ValorPis = veiculoNota.ValPisSubtributaria;
                result.BaseCofins = veiculoNota.ValBaseCofinsSubtributaria;
                result.ValorCofins = veiculoNota.ValCofinsSubtributaria;
                // SomarPisCofins is only switched on here when SomaPisCofins equals 83. It is
                // never set back to false in this method.
                if ((int?)result.SomaPisCofins == 83)
                {
                    result.SomarPisCofins = true;
                }

                // The reduced PIS/COFINS base is used only when three things hold: the note's base
                // percentage lies strictly between 0 and 100, the line's own PIS base is positive,
                // and the request asks for the calculation. The import rates then replace PercPis
                // and PercCofins only when both are positive, so a single positive rate changes
                // neither.
                if ((infoNotaFiscal.PctBasePis ?? 0) > 0 && (infoNotaFiscal.PctBasePis ?? 0) < percReducaoMinPis)
                {
                    if ((veiculoNota.ValBasePis ?? 0) > 0 && request.CalcPisCofins)
                    {
                        result.BasePisCofinsRed = infoNotaFiscal.ValBasePis;

                        if ((infoNotaFiscal.PctPisImporta ?? 0) > 0 && (infoNotaFiscal.PctCofinsImporta ?? 0) > 0)
                        {
                            result.PercPis = infoNotaFiscal.PctPisImporta;
                            result.PercCofins = infoNotaFiscal.PctCofinsImporta;
                        }
                    }
                }

                result.ValIcmsDiferido = veiculoNota.ValIcmsDiferido;
                result.ValBaseIcms = veiculoNota.ValBaseIcms;

                // Both branches below fill this with the request's empresa and revenda; only the
                // source of the vehicle id differs.
                var requestParaRecebimento = new VeiculosParaRecebimentoRequest();

                // For a 'D' subtype whose note line has an empresa and a revenda that both differ
                // from the request's, the stored vehicle comes from the vehicle's last transaction
                // for that note instead of from the note line's own vehicle id.
                if (request.SubTipoTransacaoInterno == 'D' && veiculoNota.Empresa != request.Empresa && veiculoNota.Revenda != request.Revenda)
                {
                    result.NotaFiscal = veiculoNota.NumeroNotaFiscal;
                    result.SerieNotafiscal = veiculoNota.SerieNotaFiscal;

                    var importaVeiculoRequest = new ImportaVeiculoRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        EmpresaNota = veiculoNota.Empresa,
                        RevendaNota = veiculoNota.Revenda,
                        NumeroNotaFiscal = veiculoNota.NumeroNotaFiscal,
                        SerieNotaFiscal = veiculoNota.SerieNotaFiscal,
                        Contador = veiculoNota.Contador,
                        TipoTransacao = veiculoNota.TipoTransacao,
                        Ordem = veiculoNota.Ordem
                    };

                    var infoUltimaTransacao = new MelveLin.Faturamento.Modulo.FatMovimentoVeiculoModulo().BuscarDetalhesUltimaTransacaoVeiculo(importaVeiculoRequest);

                    // When no last transaction is found, the whole import stops with error 2314,
                    // which names the vehicle by its chassis.
                    if (infoUltimaTransacao == null)
                    {
                        var chassi = new MelveLin.Veiculo.Modulo.VeiVeiculoModulo().BuscarChassi(veiculoNota.Empresa, veiculoNota.Veiculo);
                        throw new ExceptionManager.BeltaroException(string.Format("[Erro 2314] O veículo {0} não foi encontrado na empresa atual, ou sua última nota fiscal não é uma saída para terceiros", chassi));
                    }

                    // For subtype 'D' with type 'E', the optionals value comes from the last
                    // transaction in this branch and from the note's own optionals in the other.
                    if (request.InfoOperacao.SubtipoTransacao == 'D' && request.InfoOperacao.Tipo == 'E')
                    {
                        result.ValOpcionaisEd = infoUltimaTransacao.ValOpcionais;
                    }

                    requestParaRecebimento.Empresa = request.Empresa;
                    requestParaRecebimento.Revenda = request.Revenda;
                    requestParaRecebimento.Veiculo = infoUltimaTransacao.Veiculo;
                }

                else
                {
                    requestParaRecebimento.Empresa = request.Empresa;
                    requestParaRecebimento.Revenda = request.Revenda;
                    requestParaRecebimento.Veiculo = veiculoNota.Veiculo;

                    if (request.InfoOperacao.SubtipoTransacao == 'D' && request.InfoOperacao.Tipo == 'E')
                    {
                        result.ValOpcionaisEd = new MelveLin.Faturamento.Modulo.FatMovimentoVeiculoModulo().RetornaValOpcionaisNotaFiscal(veiculoNota.Empresa, veiculoNota.Revenda, veiculoNota.NumeroNotaFiscal, veiculoNota.SerieNotaFiscal,
                            veiculoNota.Contador, veiculoNota.TipoTransacao, veiculoNota.Ordem);
                    }
                }

                // Only the first matching vehicle is used; an empty lookup passes null on to every
                // helper.
                var veiculoImportado = new MelveLin.Veiculo.Modulo.VeiRecebimentoVeiculosModulo().RetornaVeiculoParaRecebimento(requestParaRecebimento).FirstOrDefault();
                
                // The helpers run in this fixed order on the same VeiculosNota.
                // SelecionarVeiculosParaImportar repeats the same order, but
                // VerificarConfirmacaoSituacao gets the request's NfRefNotaCancel here and false
                // there.
                DefinirInformacoesVeiculo(result, veiculosNota, veiculoImportado, request.InfoOperacao, marca, request.Empresa);

                DefinirInformacoesAdicionais(veiculosNota, veiculoImportado, marca, request.InfoOperacao);

                DefinirInformacoesEcommerce(veiculosNota, prmEcommerceDrabetix == 'S', marca, request.Empresa);

                DefinirInformacoesReservaVeiculo(veiculosNota, veiculoImportado);

                VerificarConfirmacaoSituacao(request.NfRefNotaCancel, request.perguntaConfirmacaoSituacao, veiculosNota, request.Empresa);

                AdicionarOpcionaisVeiculo(veiculosNota, request.Empresa);

                AdicionarNecessidadesEspeciaisVeiculo(veiculosNota);

                AdicionarDespesasVeiculo(veiculosNota, parametrosRevenda, request.InfoOperacao, request.Empresa);
                
                VerificarColunasModelo(veiculosNota, request.Revenda, request.Empresa);
                
                // Compares the note line's empresa and revenda with the vehicle's empresa and
                // revenda now on veiculosNota. For a 'D' subtype that matches, the document date
                // on result is cleared.
                if (request.InfoOperacao.SubtipoTransacao == 'D' && veiculoNota.Empresa == veiculosNota.EmpresaVeiculo &&
                    veiculoNota.Revenda == veiculosNota.RevendaVeiculo)
                {
                    result.DataDocumento = null;
                }

                // Same net purchase value as result.ValCompra, kept per vehicle so each entry in
                // VeiculosNota has its own.
                veiculosNota.ValCompraVeiculo = veiculoNota.ValTotal - veiculoNota.ValOpcionais;

                // A positive IPI value together with a positive IPI base sets CalIpi to 'S' and
                // Alienado to 'N'. Otherwise both flags keep whatever the helpers left.
                if (veiculoNota.ValIpi > 0 && veiculoNota.ValBaseIpi > 0)
                {
                    veiculosNota.CalIpi = 'S';
                    veiculosNota.Alienado = 'N';
                }

                // Each FCP or sharing trio is copied only when both its base and its value are
                // positive. Otherwise base, rate and value are all zeroed, so a base of 50000 with
                // a value of 0 also clears a nonzero rate.
                if (veiculoNota.ValBcFcp > 0 && veiculoNota.ValIcmsCombPobreza > 0)
                {
                    veiculosNota.ValBcFcp = veiculoNota.ValBcFcp;
                    veiculosNota.AliqIcmsCombPobre = veiculoNota.AliqIcmsCombPobre;
                    veiculosNota.ValIcmsCombPobreza = veiculoNota.ValIcmsCombPobreza;
                }
                else
                {
                    veiculosNota.ValBcFcp = 0;
                    veiculosNota.AliqIcmsCombPobre = 0;
                    veiculosNota.ValIcmsCombPobreza = 0;
                }

                if (veiculoNota.ValBcfcpSt > 0 && veiculoNota.ValFcpSt > 0)
                {
                    veiculosNota.ValBcfcpSt = veiculoNota.ValBcfcpSt;
                    veiculosNota.AliqFcpSt = veiculoNota.AliqFcpSt;
                    veiculosNota.ValFcpSt = veiculoNota.ValFcpSt;
                }
                else
                {
                    veiculosNota.ValBcfcpSt = 0;
                    veiculosNota.AliqFcpSt = 0;
                    veiculosNota.ValFcpSt = 0;
                }

                if (veiculoNota.ValBcicmsUfDest > 0 && veiculoNota.ValIcmsPartilUfDest > 0)
                {
                    veiculosNota.ValBcicmsUfDest = veiculoNota.ValBcicmsUfDest;
                    veiculosNota.AliqIcmsUfDestino = veiculoNota.AliqIcmsUfDestino;
                    veiculosNota.ValIcmsPartilUfDest = veiculoNota.ValIcmsPartilUfDest;
                }
                else
                {
                    veiculosNota.ValBcicmsUfDest = 0;
                    veiculosNota.AliqIcmsUfDestino = 0;
                    veiculosNota.ValIcmsPartilUfDest = 0;
                }

                // Any value that is not positive becomes 0.
                veiculosNota.AliqIcmsUfEnvolvi = veiculoNota.AliqIcmsUfEnvolvi > 0 ? veiculoNota.AliqIcmsUfEnvolvi : 0;
                veiculosNota.ValIcmsPartilUfRem = veiculoNota.ValIcmsPartilUfRem > 0 ? veiculoNota.ValIcmsPartilUfRem : 0;
                // Retained-ICMS last-purchase figures are copied as they are. The own-ICMS
                // last-purchase figures below are copied only when their base is positive and are
                // left as they were otherwise.
                veiculosNota.BaseIcmsRetUltCompra = veiculoNota.BaseIcmsRetUltCompra;
                veiculosNota.ValIcmsRetUltCompra = veiculoNota.ValIcmsRetUltCompra;
                veiculosNota.AliqIcmsRetUltCompra = veiculoNota.AliqIcmsRetUltCompra;

                if (veiculoNota.BaseIcmsUltCompra > 0)
                {
                    veiculosNota.BaseIcmsUltCompra = veiculoNota.BaseIcmsUltCompra;
                    veiculosNota.ValIcmsUltCompra = veiculoNota.ValIcmsUltCompra;
                    veiculosNota.AliqIcmsUltCompra = veiculoNota.AliqIcmsUltCompra;
                }

                // The list is created on first use, so an existing list keeps its earlier entries
                // and new lines are appended.
                if (result.VeiculosNota == null)
                    result.VeiculosNota = new List<VeiculosNota>();

                result.VeiculosNota.Add(veiculosNota);
            }
        }
        /// <summary>
        /// Builds one VeiculosNota for the vehicle named in the request without any fiscal note,
        /// using the same operation lookup, brand, parameters and helper chain as the note loop.
        /// The local result only serves as a target for DefinirInformacoesVeiculo and is not
        /// returned.
        /// </summary>
        public VeiculosNota SelecionarVeiculosParaImportar(ImportarVeiculoRequest request)
        {
            if (request.TransacaoOperacao != null && request.CodigoCfoOperacao != null && request.TributacaoOperacao != null)
            {
                request.InfoOperacao = new MelveLin.Faturamento.Modulo.FatRefCodigoFiscalModulo().RetornaOperacaoRecebimentoVeiculo(request.Empresa, request.Revenda,
                                                                                                                            request.TransacaoOperacao,
                                                                                                                            request.CodigoCfoOperacao.ToInt32OrDefault(),
                                                                                                                            request.TributacaoOperacao.ToInt32OrDefault());
            }

            var marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            var parametrosRevenda = new MelveLin.Veiculo.Modulo.VeiParametroModulo().ObterVeiParametro(request.Empresa, request.Revenda);
            char prmEcommerceDrabetix = new MelveLin.Fabrica.Drabetix.Modulo.NisParametroModulo().UtilizaEcommerce(request.Empresa, request.Revenda) == 'S' ? 'S' : 'N';
            var requestParaRecebimento = new VeiculosParaRecebimentoRequest();
            var result = new ImportarNotaFiscalRecebimentoVeiculosResult();

            requestParaRecebimento.Empresa = request.Empresa;
            requestParaRecebimento.Revenda = request.Revenda;
            requestParaRecebimento.Veiculo = request.Veiculo;
            // Unlike the note loop, the vehicle lookup here is asked to consider the revenda.
            requestParaRecebimento.ConsiderarRevenda = true;

            // FirstOrDefault yields null when nothing matches, and that null goes to every helper
            // below.
            var veiculoImportado = new MelveLin.Veiculo.Modulo.VeiRecebimentoVeiculosModulo().RetornaVeiculoParaRecebimento(requestParaRecebimento).FirstOrDefault();

            var veiculosNota = new VeiculosNota();

            DefinirInformacoesVeiculo(result, veiculosNota, veiculoImportado, request.InfoOperacao, marca, request.Empresa);

            DefinirInformacoesAdicionais(veiculosNota, veiculoImportado, marca, request.InfoOperacao);

            DefinirInformacoesEcommerce(veiculosNota, prmEcommerceDrabetix == 'S', marca, request.Empresa);

            DefinirInformacoesReservaVeiculo(veiculosNota, veiculoImportado);

            VerificarConfirmacaoSituacao(false, request.perguntaConfirmacaoSituacao, veiculosNota, request.Empresa);

            AdicionarOpcionaisVeiculo(veiculosNota, request.Empresa);

            AdicionarNecessidadesEspeciaisVeiculo(veiculosNota);

            AdicionarDespesasVeiculo(veiculosNota, parametrosRevenda, request.InfoOperacao, request.Empresa);
            
            VerificarColunasModelo(veiculosNota, request.Revenda, request.Empresa);
            
            if (result.VeiculosNota == null)
                result.VeiculosNota = new List<VeiculosNota>();

            return veiculosNota;
        }
        /// <summary>
        /// Without an NCM the result comes back empty. With an NCM that has no classification for
        /// the given segment, error 2111 is thrown.
        /// </summary>
        public ImportaAliquotaNcmResult ImportaAliquotaNcm(ImportaAliquotaNcmRequest request)
        {
            var result = new ImportaAliquotaNcmResult();

            if (request.Ncm.HasValue)
            {
                var pecClassFiscal = new MelveLin.Pecas.Modulos.PecClassFiscalModulo().RetornaClassificacaoFiscalUtilizandoSegmento(request.Ncm.Value, request.SegmentoNCM);

                if (pecClassFiscal != null)
                {
                    // Imported products get import tax, PIS/COFINS bases and rates, and the COFINS
                    // increase rate. Other products get only the two base percentages, which are
                    // also read from the import columns of the classification.
                    if (request.NotaProdutoImportado)
                    {
                        result.PctIIVei = pecClassFiscal.ImpostoImportacao;
                        result.PctBasePis = pecClassFiscal.BasePisImp;
                        result.AliqPis = pecClassFiscal.AliqPisImp;
                        result.PctBaseCofins = pecClassFiscal.BaseCofinsImp;
                        result.AliqCofins = pecClassFiscal.AliqCofinsImp;
                        // The COFINS increase rate is converted to double? to fit the result.
                        result.AliqMajoracaoCofins = (double?)pecClassFiscal.AliqMajoracaoCofins;
                    }
                    else
                    {
                        result.PctBasePis = pecClassFiscal.BasePisImp;
                        result.PctBaseCofins = pecClassFiscal.BaseCofinsImp;
                    }
                }
                else
                {
                    throw new ExceptionManager.BeltaroException("[Erro 2111] Erro durante o processo de atualização.");
                }
            }

            return result;
        }
    }
}
