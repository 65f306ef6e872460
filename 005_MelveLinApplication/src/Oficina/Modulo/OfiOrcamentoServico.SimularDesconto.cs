namespace MelveLin.Application.Oficina.Modulo
{
    using MelveLin.DTO.Interfaces.Oficina;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.Infra.Modulos;
    using System.Data.Common;
    using MelveLin.Application.Pecas.Modulo;
    using MelveLin.Application.VEP.Modulo;
    using MelveLin.Geral.Modulos;
    using MelveLin.Oficina.Modulo;
    using MelveLin.Pecas.Compartilhado.Modulos;
    using MelveLin.Pecas.Modulos;
    using MelveLin.Utils.Enums;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Implementa os métodos da interface <see cref="IOfiOrcamentoServico"/>.
    /// </summary>
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Simulates the quote-level discounts on the parts and services of the quote: the items given by key in
        /// parametros (or, without them, the items of the quote, narrowed to the request nroSolicitacao when given).
        /// For each kind the percentage wins over the value; a value alone becomes a percentage of the gross of that
        /// kind. The percentage goes through the same limit and approval checks as an item discount (on every item
        /// that accepts a discount, and an approved larger or refused discount replaces it), then is applied to every
        /// item that accepts a discount. With neither percentage nor value, the items keep their own discounts. The
        /// items are not written (the caller saves the figures returned); an approval asked for is recorded as usual.
        /// </summary>
        public ObterItensSemOrcamentoResponseModel SimularDesconto(SimularDescontoRequestModel parametros, int? nroSolicitacao, bool usaMelveLinOrcamento = false)
        {
            var pecKitModulo = new PecKitModulo();
            var promocoesClienteModulo = new PromocoesClienteModulo();
            var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
            var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();
            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
            int empresa = parametros.Empresa;
            int revenda = parametros.Revenda;
            long contato = parametros.Contato;

            var codigoCliente = new OfiAtendimentoModulo().ObterClienteEmissaoNotaFiscal(empresa, revenda, contato);
            var icmsInterestadual = GerRevendaModulo.RetornaIcmsIterEstadual(empresa, revenda);
            var paraBaseIcmsRetido = PecParametroModulo.GetPecParametroParaCalculoImposto(empresa, revenda).ParaBaseIcmsRetido;
            var ufCliente = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);
            var ufRevenda = GerRevendaModulo.GetUF(empresa, revenda);
            var tipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(empresa, revenda, contato).TipoTransacao;
            var buscaIpiVenda = GerRevendaModulo.BuscaIPIVenda(empresa, revenda) == 'S';
            bool permiteFuncao55 = FuncoesGerais.PermissaoFuncao(Convert.ToInt32(Utils.ContextRequest.ContextUser()), 55, null);

            TipoServicoOficinaEnum? tipoServico = null;
            if (parametros.Orcamento.GetValueOrDefault(0) > 0)
                tipoServico = ofiSolicitacaoModulo.ObterTipoServicoOsPorOrcamento(empresa, revenda, contato, parametros.Orcamento.Value);
            else if (nroSolicitacao.HasValue)
                tipoServico = ofiSolicitacaoModulo.ObterTipoServicoOs(empresa, revenda, contato, nroSolicitacao.Value);

            List<PecasOrcamentoModel> pecas;
            if (parametros.Pecas != null && parametros.Pecas.Count > 0)
                pecas = parametros.Pecas.SelectMany(p => ofiPecaSolicitadaModulo.ObterOfiPecaSolicitadaPorOrcamento(empresa, revenda, contato, null, null, p.NroSolicitacao, p.NroLancamento)).ToList();
            else
                pecas = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitadaPorOrcamento(empresa, revenda, contato, parametros.Orcamento, tipoServico, nroSolicitacao, usaMelveLinOrcamento: usaMelveLinOrcamento);

            List<ServicosOrcamentoModel> servicos;
            if (parametros.Servicos != null && parametros.Servicos.Count > 0)
                servicos = parametros.Servicos.SelectMany(s => ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorOrcamento(empresa, revenda, contato, null, null, s.NroSolicitacao, s.NroLancamento)).ToList();
            else
                servicos = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorOrcamento(empresa, revenda, contato, parametros.Orcamento, tipoServico, nroSolicitacao, usaMelveLinOrcamento: usaMelveLinOrcamento);

            var tipoServicoItens = tipoServico ?? TipoServicoOficinaEnum.Externa;
            int orcamento = parametros.Orcamento.GetValueOrDefault(0);

            // Parts
            decimal brutoPecas = pecas.Sum(p => ((p.ValAjustado ?? 0) == 0 ? p.ValUnitario.GetValueOrDefault(0) : p.ValAjustado.Value) * p.Quantidade.GetValueOrDefault(0));
            decimal? percPecas = PercentualDescontoGeral(parametros.PercDescontoPecas, parametros.ValorDescontoPecas, brutoPecas);
            TotalItensModel valoresPeca = CalculaValoresPeca(pecas, ref pecKitModulo, ref promocoesClienteModulo, empresa, revenda, contato, tipoTransacao, codigoCliente, ufCliente, ufRevenda,
                                                              icmsInterestadual, paraBaseIcmsRetido, permiteFuncao55, buscaIpiVenda, tipoServicoItens, percPecas, usaMelveLinOrcamento);
            if (percPecas > 0)
            {
                decimal percAprovado = percPecas.Value;
                foreach (var peca in pecas.Where(p => p.PermiteDesconto))
                {
                    AplicarDescontoItem("P", empresa, revenda, contato, orcamento, parametros.UsuarioAprovador, peca.PermiteDesconto, parametros.UtilizaDescontoAprovadoMaiorPecas,
                                        peca.ItemEstoque.Value, ref percAprovado, peca.ValUnitario.GetValueOrDefault(0), usaMelveLinOrcamento);
                }
                if (percAprovado != percPecas.Value)
                {
                    percPecas = percAprovado;
                    valoresPeca = CalculaValoresPeca(pecas, ref pecKitModulo, ref promocoesClienteModulo, empresa, revenda, contato, tipoTransacao, codigoCliente, ufCliente, ufRevenda,
                                                     icmsInterestadual, paraBaseIcmsRetido, permiteFuncao55, buscaIpiVenda, tipoServicoItens, percPecas, usaMelveLinOrcamento);
                }
            }

            // Services
            decimal brutoServicos = servicos.Sum(s => (decimal)(((s.ValAjustado ?? 0) == 0 ? s.ValUnitario.GetValueOrDefault(0) : s.ValAjustado.Value) * s.Quantidade));
            decimal? percServicos = PercentualDescontoGeral(parametros.PercDescontoServicos, parametros.ValorDescontoServicos, brutoServicos);
            TotalItensModel valoresServico = CalculaValoresServico(servicos, ref pecKitModulo, empresa, percServicos);
            if (percServicos > 0)
            {
                decimal percAprovado = percServicos.Value;
                foreach (var servico in servicos.Where(s => s.PermiteDesconto))
                {
                    AplicarDescontoItem("S", empresa, revenda, contato, orcamento, parametros.UsuarioAprovador, servico.PermiteDesconto, parametros.UtilizaDescontoAprovadoMaiorServicos,
                                        servico.Servico, ref percAprovado, (decimal)servico.ValUnitario.GetValueOrDefault(0), usaMelveLinOrcamento);
                }
                if (percAprovado != percServicos.Value)
                {
                    percServicos = percAprovado;
                    valoresServico = CalculaValoresServico(servicos, ref pecKitModulo, empresa, percServicos);
                }
            }

            var itens = new ObterItensSemOrcamentoResponseModel
            {
                DataValidade = CalculaDataValidadeOficina(empresa, revenda),
                Pecas = pecas,
                Servicos = servicos,
                TipoServico = tipoServicoItens,
                TituloIRISS = "ISS Retido (-)"
            };
            CalculaItensOrcamento(ref itens, valoresPeca, valoresServico);

            itens.ValorDescontoPeca = pecas.Sum(p => p.ValDesconto ?? 0);
            itens.PercentualDescontoPeca = percPecas ?? (brutoPecas > 0 ? Math.Round(itens.ValorDescontoPeca * 100 / brutoPecas, 2) : 0);
            itens.ValorDescontoServico = servicos.Sum(s => (decimal)(s.ValDesconto ?? 0));
            itens.PercentualDescontoServico = percServicos ?? (brutoServicos > 0 ? Math.Round(itens.ValorDescontoServico * 100 / brutoServicos, 2) : 0);
            return itens;
        }

        /// <summary>
        /// The quote-level percentage of one kind: the percentage when given, else the value as a percentage of the
        /// gross; null when neither is given (the items keep their own discounts).
        /// </summary>
        private static decimal? PercentualDescontoGeral(decimal percentual, decimal valor, decimal bruto)
        {
            if (percentual > 0)
                return percentual;
            if (valor > 0 && bruto > 0)
                return valor * 100 / bruto;
            return null;
        }
    }
}
