/*
 * Root object of the NroOs report, grouping the header, client, vehicle, service, part and payment
 * lines, extra information, category, mechanic, requests, observations and standard term.
 */
using MelveLin.Utils.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoModel
    {
        /// <summary>
        /// The constructor creates every member, including Pagamentos, Observacoes and TermoPadrao,
        /// so a new instance has no null members until a setter assigns null.
        /// </summary>
        public AutoShopOrdemServicoModel()
        {
            Header = new();
            Cliente = new();
            Veiculo = new();
            Servicos = new();
            Pecas = new();
            Pagamentos = new();
            InfAdicional = new();
            DadosCategoriaOS = new();
            DadosMecanico = new();
            Solicitacoes = new();
            SolicitacoesPecasServicos = new();
            Observacoes = new();
            TermoPadrao = new();
        }
        public AutoShopOrdemServicoHeaderModel Header { get; set; }

        public AutoShopOrdemServicoClienteModel? Cliente { get; set; }

        public AutoShopOrdemServicoVeiculoModel? Veiculo { get; set; }

        public List<AutoShopOrdemServicoServicoModel>? Servicos { get; set; }

        public List<AutoShopOrdemServicoPecaModel>? Pecas { get; set; }

        public List<AutoShopOrdemServicoPagamentoModel>? Pagamentos { get; set; }

        public AutoShopOrdemServicoInfAdicionalModel InfAdicional { get; set; }

        /// <summary>
        /// DadosCategoriaOS and DadosMecanico share AutoShopValorDescModel, a Codigo and Descricao
        /// pair.
        /// </summary>
        public AutoShopValorDescModel DadosCategoriaOS { get; set; }

        public AutoShopValorDescModel DadosMecanico { get; set; }

        /// <summary>
        /// Solicitacoes reuses AutoShopOrcamentoSolicitacaoModel, while the per-request lines use
        /// the NroOs-specific type.
        /// </summary>
        public List<AutoShopOrcamentoSolicitacaoModel>? Solicitacoes { get; set; }

        public List<AutoShopOrdemServicoSolicitacaoPecasServicosModel>? SolicitacoesPecasServicos { get; set; }

        public OfiAtendimentoObsModel? Observacoes { get; set; }

        public GerTermoPadraoModel? TermoPadrao { get; set; }
    }
}
