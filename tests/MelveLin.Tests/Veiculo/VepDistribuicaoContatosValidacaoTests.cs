using System;
using MelveLin.Application.VEP.Modulo;
using MelveLin.Application.VEP.Modulo.Gestao;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Request checks of the external sales (VEP) screens that run before any query: contact
    /// distribution to an agenda gathers every missing field in one message, the sale-date filter
    /// must not be inverted, and the customer search needs at least one filter.
    /// </summary>
    public class VepDistribuicaoContatosValidacaoTests
    {
        private const string Prefixo = "Para o encaminhamento dos contatos, é necessário informar: \n ";

        [Fact]
        public void Agenda_distribution_lists_every_missing_field_in_one_message()
        {
            var erro = Assert.Throws<BeltaroException>(() => new DistribuiContatosModulo().DistribuiContatoParaAgenda(new DistribuicaoParaAgendaModel()));

            Assert.Equal(Prefixo + " - Departamento - Forma de Contato - Tipo de Contato - Sub-Tipo de Contato - Origem de Tráfego"
                         + " - Descrição do contato ou campanha válida - Vendedores de destino.", erro.Message);
        }

        [Fact]
        public void Agenda_distribution_takes_a_campaign_in_place_of_a_description_and_needs_selected_clients()
        {
            var dados = new DistribuicaoParaAgendaModel
            {
                Departamento = 1,
                FormaContato = 2,
                TipoContato = 3,
                SubTipoContato = 4,
                OrigemTrafego = 5,
                Campanha = 9,
                Vendedor = 0
            };

            // A campaign alone satisfies the description rule; only the salesperson is missing.
            var semVendedor = Assert.Throws<BeltaroException>(() => new DistribuiContatosModulo().DistribuiContatoParaAgenda(dados));
            Assert.Equal(Prefixo + " - Vendedores de destino.", semVendedor.Message);

            // With every field filled, the selected clients are still required.
            dados.Vendedor = 77;
            dados.ClientesSelecionados = "";
            var semClientes = Assert.Throws<BeltaroException>(() => new DistribuiContatosModulo().DistribuiContatoParaAgenda(dados));
            Assert.Equal("Necessário enviar o contato selecionado!", semClientes.Message);
        }

        [Fact]
        public void Sale_date_filter_must_not_be_inverted()
        {
            var modulo = new DistribuiContatosModulo();

            var erro = Assert.Throws<BeltaroException>(() => modulo.ValidaFiltros(new FiltroDistribuiContatosModel
            {
                DataVendaInicial = new DateTime(2024, 3, 2),
                DataVendaFinal = new DateTime(2024, 3, 1)
            }));
            Assert.Equal("Data da Venda inicial deve ser inferior a Data da Venda final.", erro.Message);

            // Same day, or an open end, passes.
            modulo.ValidaFiltros(new FiltroDistribuiContatosModel { DataVendaInicial = new DateTime(2024, 3, 1), DataVendaFinal = new DateTime(2024, 3, 1) });
            modulo.ValidaFiltros(new FiltroDistribuiContatosModel { DataVendaInicial = new DateTime(2024, 3, 1) });
        }

        [Fact]
        public void Customer_search_needs_at_least_one_filter()
        {
            var erro = Assert.Throws<BeltaroException>(() => new VendaExternaPecasModulo().PesquisaClienteAtendimentoVep(
                new PesquisaClienteFiltro { Empresa = 1, Revenda = 1, Nome = "" }));

            Assert.Equal("Para realizar a pesquisa, preencha um dos campos disponíveis.", erro.Message);
        }
    }
}
