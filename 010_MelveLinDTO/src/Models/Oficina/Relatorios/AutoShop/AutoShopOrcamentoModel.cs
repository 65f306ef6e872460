/*
 * Root object of the report, grouping the header, client, vehicle, service lines, part lines,
 * payments, extra information, category and requests into one graph.
 */
using MelveLin.Utils.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoModel
    {
        /// <summary>
        /// The constructor creates every member except Pagamentos, so a new instance has empty
        /// lists and blank objects ready to fill. Pagamentos stays null until it is assigned, so
        /// code that loops over it needs a null check.
        /// </summary>
        public AutoShopOrcamentoModel()
        {
            Header = new();
            Cliente = new();
            Veiculo = new();
            Servicos = new();
            Pecas = new();
            InfAdicional = new();
            DadosCategoriaOS = new();
            SolicitacoesPecasServicos = new();
            Solicitacoes = new();
        }

        public AutoShopOrcamentoHeaderModel Header { get; set; }

        /// <summary>
        /// The nullable marks only annotate the type. The constructor still fills these members,
        /// but a setter can put null back.
        /// </summary>
        public AutoShopOrcamentoClienteModel? Cliente { get; set; }

        public AutoShopOrcamentoVeiculoModel? Veiculo { get; set; }

        public List<AutoShopOrcamentoServicoModel>? Servicos { get; set; }

        public List<AutoShopOrcamentoPecaModel>? Pecas { get; set; }

        public List<AutoShopOrcamentoPagamentoModel>? Pagamentos { get; set; }

        public AutoShopOrcamentoInfAdicionalModel InfAdicional { get; set; }

        public AutoShopValorDescModel DadosCategoriaOS { get; set; }

        public List<AutoShopOrcamentoSolicitacaoPecasServicosModel>? SolicitacoesPecasServicos { get; set; }

        public List<AutoShopOrcamentoSolicitacaoModel>? Solicitacoes { get; set; }
    }
}
