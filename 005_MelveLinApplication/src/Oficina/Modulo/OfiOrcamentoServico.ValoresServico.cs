/*
 * Totals a list of budgeted services and applies budget-level discounts. CalculaValoresServico
 * walks each service in turn. It prices the service, settles its discount, looks up the client and
 * transaction to decide whether ISS is retained, and adds IRRF when the client retains it. It then
 * writes rounded values back onto the service while building a TotalItensModel. RetornaTransacaoNF
 * and AjustaIssRetido feed the ISS decision, and AjustarValorIssRetido recomputes the running
 * retained ISS from the running base. AplicaDescontos builds a key-only simulation request, runs
 * SimularDesconto, copies its results onto the budget and then synchronises parts and services.
 */
using System;
using System.Collections.Generic;
using OfiOrcamentoService = MelveLin.DTO.Interfaces.Oficina.IOfiOrcamentoServico;
using OfiOrcamentoModulo = MelveLin.Oficina.Modulo.OfiOrcamentoModulo;
using OfiSolicitacaoModulo = MelveLin.Oficina.Modulo.OfiSolicitacaoModulo;
using OfiAtendimentoModulo = MelveLin.Oficina.Modulo.OfiAtendimentoModulo;
using OfiParametroModulo = MelveLin.Oficina.Modulo.OfiParametroModulo;
using OfiServicoModulo = MelveLin.Oficina.Modulo.OfiServicoModulo;
using GerCodigoTributacaoModulo = MelveLin.Geral.Modulos.GerCodigoTributacaoModulo;
using GerRevendaModulo = MelveLin.Geral.Modulos.GerRevendaModulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.DTO.Models.Tordavo;
using System.Data.SqlTypes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : Infra.Modulos.BaseModulo, OfiOrcamentoService
    {
        /// <summary>
        /// Changes every service in listaServicos (PermiteDesconto, discount fields, Total and
        /// rounded prices) and returns the summed totals. An empty list returns a model with
        /// default totals. When perDesconto is given, it overrides each permitted service's own
        /// percentage.
        /// </summary>
        private TotalItensModel CalculaValoresServico(List<ServicosOrcamentoModel> listaServicos, ref MelveLin.Pecas.Modulos.PecKitModulo pecKitModulo, int empresa, decimal? perDesconto = null)
        {
            TotalItensModel retorno = new(){};
            ProcessaFechamentoOsModulo processaFechamentoOsModulo = new ProcessaFechamentoOsModulo();
            OrdemServicoModulo ordemServicoModulo = new OrdemServicoModulo();
            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            // These are running totals across the loop: totalIssRetido and totalBaseIrrfRetido
            // hold the retained ISS and its base so far, and valorIrrfRetido holds the IRRF so
            // far. The two rate variables carry over from one service to the next.
            decimal totalIssRetido = 0;
            decimal valorIrrfRetido = 0;
            decimal totalBaseIrrfRetido = 0;
            decimal aliquotaIrrf = 0;
            decimal aliquotaIss = 0;
            foreach (ServicosOrcamentoModel servico in listaServicos)
            {
                double totalServico;
                // A ValAjustado of null or zero falls back to the unit price. ValUnitario 50 and
                // Quantidade 2 give 100, while ValAjustado 45 gives 90. This gross amount is
                // before discount.
                if (servico.ValAjustado.GetValueOrDefault().IsEqual(0))
                {
                    totalServico = (double)servico.ValUnitario! * servico.Quantidade;
                }
                else
                {
                    totalServico = (double)servico.ValAjustado * servico.Quantidade;
                }
                // Permission comes from VerificaPermissaoDesconto using the kit, the
                // ACRESCIMO_DESCONTO flag (a space when null), whether that flag is S or D,
                // whether a global percentage was supplied, and the discount type as a string.
                servico.PermiteDesconto = VerificaPermissaoDesconto(
                    ref pecKitModulo,
                    empresa,
                    servico.Kit,
                    servico.ACRESCIMO_DESCONTO ?? ' ',
                    (servico.ACRESCIMO_DESCONTO == 'S') || (servico.ACRESCIMO_DESCONTO == 'D'),
                    perDesconto != null,
                    (servico.TipoDesconto ?? ' ').ToString()
                    );
                if (servico.PermiteDesconto)
                {
                    // A supplied percentage replaces the service's own: 10 on a gross of 100 sets
                    // PerDesconto 10 and ValDesconto 10.
                    if (perDesconto != null)
                    {
                        servico.PerDesconto = Convert.ToDouble(perDesconto);
                        servico.ValDesconto = (totalServico * servico.PerDesconto) / 100;
                    }
                    else
                    {
                        //Convertendo % para valor em reais
                        if (servico.TipoDesconto == 'I')
                        {
                            // For type I, a positive percentage wins and the amount is derived
                            // from it. Only when no percentage is set is an amount turned back
                            // into a percentage, so ValDesconto 15 on 100 gives PerDesconto 15. A
                            // zero gross skips the division. When discount is not permitted, the
                            // existing discount fields are left as they are and are still
                            // subtracted below.
                            if (servico.PerDesconto > 0)
                            {
                                servico.ValDesconto = (totalServico * servico.PerDesconto) / 100;
                            }
                            else if (servico.ValDesconto > 0 && totalServico != 0)
                            {
                                //Convertendo desconto de reais pra %
                                servico.PerDesconto = (servico.ValDesconto * 100) / totalServico;
                            }
                        }
                    }
                }
                // Each service triggers its own lookups of tax code, atendimento clients, service
                // type, presence indicator and OS number, keyed by that service's Empresa, Revenda
                // and Contato.
                int tributacao = new OfiServicoModulo().ObterCodigoTributacao(servico.Empresa, servico.Servico);
                var clientes = new OfiAtendimentoModulo().ObterClientesDoAtendimento(servico.Empresa, servico.Revenda, servico.Contato);
                char tipoServico = new OfiSolicitacaoModulo().RetornaTipoServicoOsChar(servico.Empresa, servico.Revenda, servico.Contato, servico.NroSolicitacao);
                int? indicadorPresenca = new FatDadoAdicionalModulo().ObterRegistroFatDadoAdicional(servico.Empresa, servico.Revenda, servico.Contato.ToString().ToInt(), tipoServico)?.IndicadorPresenca;
                int? osServico = ordemServicoModulo.ObterNroOs(servico.Empresa, servico.Revenda, servico.Contato);
                FatClienteCompletoModel cliente = null;
                // The client record is read only when the atendimento has a contact client;
                // without one, ISS retention stays N.
                if (clientes.ClienteContato != null)
                    cliente = new FatClienteModulo().ObterRegistroCliente(clientes.ClienteContato.Value);
                char ajustaIssRetido = 'N';
                if (cliente != null)
                {
                    string transacao = RetornaTransacaoNF(
                        servico.Empresa,
                        servico.Revenda,
                        tipoServico);
                    // The client's IsentarIss flag (N when null) seeds the decision, and
                    // AjustaIssRetido can only turn it off.
                    ajustaIssRetido = AjustaIssRetido(
                        servico.Empresa,
                        servico.Revenda,
                        transacao,
                        clientes.ClienteContato ?? 0,
                        cliente.IsentarIss ?? 'N');
                }
                decimal issRetidoServico;
                decimal baseIssRetidoServico;
                // ISS retention is computed only here. The request passes the gross amount and the
                // discount separately, the parts and services NF clients (0 when null) and the OS
                // transaction. The returned rate feeds AjustarValorIssRetido below.
                if (ajustaIssRetido == 'S')
                {
                    string nf = ordemServicoModulo.ObterTransacaoOS(servico.Empresa, servico.Revenda, osServico ?? 0, tipoServico);
                    // aliquotaIss is passed in as it stands from the previous service's service
                    // tax calculation. On the first service it is zero.
                    var retIss = processaFechamentoOsModulo.CalculaIssRetido(new CalculaIssRetidoRequest
                    {
                        Empresa = servico.Empresa,
                        Revenda = servico.Revenda,
                        VlrServico = (decimal)totalServico,
                        VlrDesconto = (decimal)(servico.ValDesconto ?? 0d),
                        CodTributacao = tributacao,
                        ClienteNf = clientes.ClienteEmissaoNFPecas ?? 0,
                        ClienteNfSer = clientes.ClienteEmissaoNFServicos ?? 0,
                        IndicadorPresenca = indicadorPresenca ?? 0,
                        TransacaoNf = nf,
                        PctIssqnfm = 0m,
                        AjustaIssqnRetAux = false,
                        AliqIssqnRetAux = aliquotaIss,
                    });
                    aliquotaIss = retIss.AliqIssqnRetAux;
                    issRetidoServico = retIss.Result;
                    baseIssRetidoServico = retIss.BaseIssRetido;
                }
                else
                {
                    // No retention adds zero to both the ISS total and its base, but the
                    // adjustment below still runs on the totals so far.
                    issRetidoServico = 0;
                    baseIssRetidoServico = 0;
                }
                //IRRF
                if (fatClienteModulo.ObterReterIr(clientes.ClienteContato ?? 0) == "S")
                {
                    aliquotaIrrf = FuncoesGerais.BuscaAliquotaIR(servico.Empresa, servico.Revenda, clientes.ClienteContato ?? 0, 'S');
                    if (aliquotaIrrf > 0)
                    {
                        decimal valorRetido = Math.Round(((decimal)totalServico * (aliquotaIrrf / 100)), 2);
                        valorIrrfRetido += valorRetido;
                    }
                }
                // The accumulated ISS is replaced by the amount AjustarValorIssRetido derives from
                // the accumulated base, reduced only by the part of the gap that survives rounding
                // to cents. A total of 10.00 against an adjusted 9.80 becomes 9.80. A total of
                // 10.004 against 10.00 leaves a gap that rounds to 0.00, so it stays 10.004.
                totalIssRetido += issRetidoServico;
                totalBaseIrrfRetido += baseIssRetidoServico;
                decimal AjustedTotalIssRetido = AjustarValorIssRetido(servico.Empresa, servico.Revenda, tributacao, aliquotaIss, totalIssRetido, totalBaseIrrfRetido);
                decimal partProportionalIss = Math.Round(totalIssRetido - AjustedTotalIssRetido, 2);
                totalIssRetido = totalIssRetido - partProportionalIss;

                // The discount is taken off after the tax steps, so ISS receives gross and
                // discount separately and IRRF sees only the gross. Total holds the net amount.
                totalServico = totalServico - (double)(servico.ValDesconto ?? 0d);
                servico.Total = totalServico;
                // TotalItem sums each net total rounded half away from zero. TotalISS and
                // TotalISSRetido are reassigned on every pass from the running sums, so the last
                // service's pass sets them.
                retorno.TotalItem += decimal.Round((decimal)servico.Total, 2, MidpointRounding.AwayFromZero);
                retorno.TotalISS = Decimal.Round(totalIssRetido + valorIrrfRetido, 2, MidpointRounding.AwayFromZero);
                retorno.TotalISSRetido = Decimal.Round(totalIssRetido, 2, MidpointRounding.AwayFromZero);
                servico.Total = Decimal.ToDouble(Decimal.Round((decimal)servico.Total, 2, MidpointRounding.AwayFromZero)); //necessário porque o SQL do Ofi Ordem de Serviço registra valores arredondados para duas casas decimais
                // ValUnitario keeps the per-unit price before discount, rounded to cents, so
                // calling this again on the same list starts from the same unit price.
                servico.ValUnitario = Decimal.ToDouble(Decimal.Round((decimal)(servico.ValUnitario ?? 0d), 2, MidpointRounding.AwayFromZero));
                // The discount amount, percentage and adjusted price are stored rounded to cents,
                // and a null becomes 0.
                servico.ValDesconto = Decimal.ToDouble(Decimal.Round((decimal)(servico.ValDesconto ?? 0d), 2, MidpointRounding.AwayFromZero));
                servico.PerDesconto = Decimal.ToDouble(Decimal.Round((decimal)(servico.PerDesconto ?? 0d), 2, MidpointRounding.AwayFromZero));
                servico.ValAjustado = Decimal.ToDouble(Decimal.Round((decimal)(servico.ValAjustado ?? 0d), 2, MidpointRounding.AwayFromZero));
            }
            return retorno;
        }
        private string RetornaTransacaoNF(int empresa, int revenda, int tipoServico)
        {
            OfiParametroModulo modulo = new OfiParametroModulo();
            string retorno = "";
            TipoTransacaoParametroModel parametroTransacoes = modulo.ObterTipoTransacaoParametros(empresa, revenda);
            if (tipoServico == (int)'I') retorno = parametroTransacoes.TipoTransacaoInterna;
            else if (tipoServico == (int)'G' && !string.IsNullOrEmpty(parametroTransacoes.TipoTransacaoGarantia)) retorno = parametroTransacoes.TipoTransacaoGarantia;
            else retorno = parametroTransacoes.TipoTransacaoExterna;

            return retorno;
        }
        /// <summary>
        /// Returns S only when incideIssRetido starts as S and every check passes; each check can
        /// only switch it to N.
        /// </summary>
        private char AjustaIssRetido(int empresa, int revenda, string codigoTransacao, int codigoClienteSer, char incideIssRetido)
        {
            GerRevendaModulo confModulo = new GerRevendaModulo();
            FatTipoTransacaoModulo transModulo = new FatTipoTransacaoModulo();
            ProcessaFechamentoOsModulo modulo = new ProcessaFechamentoOsModulo();
            //=============================ajustaissretido=========================================
            if (confModulo.ObterIndiceIRRFRevenda(empresa, revenda).CalcularRetencaoIssqn == "N") incideIssRetido = 'N';
            if (incideIssRetido == 'S' && transModulo.RetornaSubtipoTransacao(codigoTransacao) == "I") incideIssRetido = 'N'; //verifica se é isenta ou não.
            if (incideIssRetido == 'S')
            {
                // Compares the municipality codes that VerificarCEP returns for the same client
                // with the flag false and true; any difference turns retention off. These lookups
                // run only while retention is still S.
                int cepMunProprietario = modulo.VerificarCEP(empresa, revenda, codigoClienteSer, false);
                int cepMunClientePec = modulo.VerificarCEP(empresa, revenda, codigoClienteSer, true);
                if (cepMunProprietario != cepMunClientePec) incideIssRetido = 'N';
            }
            return incideIssRetido;
        }
        /// <summary>
        /// Computes the ISS fraction on valorTotal scaled by the tax code's base percentage (null
        /// counts as 0), at the given rate, using the revenda's ArredondaISSQN setting. Each branch
        /// below works out to that fraction. Valor 10 against a fraction of 9.5 gives Result 0.5
        /// and returns 9.5. Against 10.5 it gives Result -0.5 and returns 10.5.
        /// </summary>
        public decimal AjustarValorIssRetido(
            int empresa, 
            int revenda,
            int codigoTributacao, 
            decimal aliquota, 
            decimal valor, 
            decimal valorTotal)
        {
            decimal Result = 0;
            decimal fracaoISS = 0;
            decimal valorIssRet = 0;

            var revenda2 = GerRevendaModulo.RetornaDadosPecas(empresa, revenda);
            var baseIcm = new GerCodigoTributacaoModulo().RetornaBaseIcm(empresa, codigoTributacao);
            fracaoISS = (decimal)FuncoesGerais.ArredondamentoISSQN(
                revenda2.ArredondaISSQN.ToString(),
                (double)(valorTotal * (baseIcm ?? 0) / 100),
                (double)aliquota);

            Result = valor - fracaoISS;
            if (Result != 0)
            {
                if (Result > 0)
                {
                    valorIssRet = valor - Result;
                }
                else
                {
                    valorIssRet = valor + Result * -1;
                }

            }
            else
            {
                valorIssRet = valor;
            }
            return valorIssRet;
        }
        /// <summary>
        /// Recomputes discounts for OrcamentoUnico through the simulation path, then writes the
        /// outcome back. The request carries only the key fields of each part and service, plus the
        /// discount amounts and percentages, UsuarioAprovador and the UtilizaDescontoAprovadoMaior
        /// flags.
        /// </summary>
        public void AplicaDescontos(AplicaDescontosModel parametros)
        {
            OfiOrcamentoModulo modulo = new OfiOrcamentoModulo();
            var auxPecasParaSimular = new List<OfiPecaSolicitadaBaseModel>();
            var auxServicosParaSimular = new List<OfiServicoSolicitadoBaseModel>();
            foreach (var peca in parametros.OrcamentoUnico.Pecas)
            {
                var auxPeca = new OfiPecaSolicitadaBaseModel();
                auxPeca.Empresa = peca.Empresa;
                auxPeca.Revenda = peca.Revenda;
                auxPeca.NroLancamento = peca.NroLancamento;
                auxPeca.NroSolicitacao = peca.NroSolicitacao;
                auxPeca.Contato = peca.Contato;
                auxPecasParaSimular.Add(auxPeca);
            }
            foreach (var service in parametros.OrcamentoUnico.Servicos)
            {
                var auxService = new OfiServicoSolicitadoBaseModel();
                auxService.Empresa = service.Empresa;
                auxService.Revenda = service.Revenda;
                auxService.NroLancamento = service.NroLancamento;
                auxService.NroSolicitacao = service.NroSolicitacao;
                auxService.Contato = service.Contato;
                auxServicosParaSimular.Add(auxService);
            }
            var request = new SimularDescontoRequestModel()
            {
                Empresa = parametros.OrcamentoUnico.Empresa,
                Revenda = parametros.OrcamentoUnico.Revenda,
                Contato = parametros.OrcamentoUnico.Contato,
                Orcamento = parametros.OrcamentoUnico.Orcamento,
                ValorDescontoPecas = parametros.OrcamentoUnico.ValorDescontoPeca,
                ValorDescontoServicos = parametros.OrcamentoUnico.ValorDescontoServico,
                PercDescontoPecas = parametros.OrcamentoUnico.PercentualDescontoPeca,
                PercDescontoServicos = parametros.OrcamentoUnico.PercentualDescontoServico,
                UsuarioAprovador = parametros.UsuarioAprovador,
                UtilizaDescontoAprovadoMaiorPecas = parametros.UtilizaDescontoAprovadoMaiorPecas,
                UtilizaDescontoAprovadoMaiorServicos = parametros.UtilizaDescontoAprovadoMaiorServicos,
                Pecas = auxPecasParaSimular,
                Servicos = auxServicosParaSimular
            };

            // The simulation's lists and totals replace those on the budget before syncing, so
            // SincronizaPecas and then SincronizaServicos see the simulated values. Both share the
            // same OfiOrcamentoModulo by reference.
            var response = SimularDesconto(request, null, true);
            parametros.OrcamentoUnico.Servicos = response.Servicos;
            parametros.OrcamentoUnico.Pecas = response.Pecas;
            parametros.OrcamentoUnico.TotalPecas = response.TotalPecas;
            parametros.OrcamentoUnico.TotalServicos = response.TotalServicos;
            parametros.OrcamentoUnico.TotalBruto = response.TotalBruto;
            parametros.OrcamentoUnico.ValorPcc = response.ValorPcc;
            parametros.OrcamentoUnico.ValorIss = response.ValorIss;
            parametros.OrcamentoUnico.ValorIcmsDesconto = response.ValorIcmsDesconto;
            parametros.OrcamentoUnico.Total = response.Total;
            SincronizaPecas(parametros.OrcamentoUnico, ref modulo, true);
            SincronizaServicos(parametros.OrcamentoUnico, ref modulo, true);
        }
    }
}
