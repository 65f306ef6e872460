using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Visit and service order money rules: gross totals and discount percentages of a visit, and
    /// the checks on the deductible (franquia) split of an order before it is stored.
    /// </summary>
    public class AtendimentoDescontosTests
    {
        [Fact]
        public void Visit_totals_are_gross_and_the_regular_discount_is_taken_over_the_price_after_the_promo()
        {
            var pedido = new CalcularValoresEDescontosAtendimentoRequest
            {
                // Gross 100: regular discount 9 and promo discount 10.
                Pecas = new List<ManutencaoAtendimentoPecasItem>
                {
                    new ManutencaoAtendimentoPecasItem { ValUnitario = 50, Quantidade = 2, ValDesconto = 9, ValDescontoBeltaroPromo = 10 }
                },
                // Gross 200: regular discount 20, deductible 30, no promo (null).
                Servicos = new List<ManutencaoAtendimentoServicosItem>
                {
                    new ManutencaoAtendimentoServicosItem { ValUnitario = 200, Quantidade = 1, ValDesconto = 20, ValDescontoFranquia = 30 }
                }
            };

            var resultado = new OfiAtendimentoModulo().CalculaValoresEDescontosAtendimento(pedido);

            Assert.Equal((100d, 9d, 10d), (resultado.TotalPecas, resultado.DescontoPecas, resultado.DescontoPecasBeltaroPromo));
            // 9 of (100 - 10) is 10%; the promo 10 of the full 100 is 10%.
            Assert.Equal((10d, 10d), (resultado.PerDescontoPecas, resultado.PerDescontoPecasBeltaroPromo));
            Assert.Equal((200d, 20d, 30d), (resultado.TotalServicos, resultado.DescontoServicos, resultado.DescontoFranquiaServicos));
            // The deductible is summed but gets no percentage; no promo leaves its percentage at 0.
            Assert.Equal((10d, 0d), (resultado.PerDescontoServicos, resultado.PerDescontoServicosBeltaroPromo));

            var vazio = new OfiAtendimentoModulo().CalculaValoresEDescontosAtendimento(new CalcularValoresEDescontosAtendimentoRequest
            {
                Pecas = new List<ManutencaoAtendimentoPecasItem>(),
                Servicos = new List<ManutencaoAtendimentoServicosItem>()
            });
            Assert.Equal((0d, 0d, 0d), (vazio.TotalPecas, vazio.PerDescontoPecas, vazio.PerDescontoServicos));
        }

        [Theory]
        [InlineData(1, 1.5, 67)]        // whole percent moves under 0.006 of money
        [InlineData(1, 3, 33.3)]        // one decimal is enough
        [InlineData(10, 30, 33.33)]     // two decimals are needed
        [InlineData(100, 3000, 3.333)]  // last resort: three decimals
        public void Discount_percentage_takes_the_coarsest_rounding_that_keeps_the_discount_to_the_cent(double desconto, double total, double esperado)
        {
            Assert.Equal(esperado, OfiAtendimentoModulo.CalculaPercentualDesconto(desconto, total));
        }

        private static EdtPerFranquiaModel Franquia(int tipoRateio, decimal peca, decimal servico) => new EdtPerFranquiaModel
        {
            Empresa = 1, Revenda = 1, NroOs = 10, ValFranquia = 500, UtilizarValorFranquia = "S",
            TipoRateio = tipoRateio, ValorPeca = peca, ValorServico = servico
        };

        [Fact]
        public void Deductible_split_is_refused_before_saving_when_keys_or_shares_do_not_add_up()
        {
            var modulo = new OfiOrdemServicoModulo();

            var semOs = Franquia(1, 200, 300);
            semOs.NroOs = 0;
            Assert.Equal("Número da OS inválido.", Assert.Throws<BeltaroException>(() => modulo.SalvarPerFranquia(semOs)).Message);

            var semEmpresa = Franquia(1, 200, 300);
            semEmpresa.Empresa = 0;
            Assert.Equal("Número da empresa inválido.", Assert.Throws<BeltaroException>(() => modulo.SalvarPerFranquia(semEmpresa)).Message);

            var semRevenda = Franquia(1, 200, 300);
            semRevenda.Revenda = 0;
            Assert.Equal("Número da revenda inválido.", Assert.Throws<BeltaroException>(() => modulo.SalvarPerFranquia(semRevenda)).Message);

            // TipoRateio 0: the two values are percentages and must make exactly 100.
            var percentuais = Assert.Throws<BeltaroException>(() => modulo.SalvarPerFranquia(Franquia(0, 40, 50)));
            Assert.StartsWith("Soma dos percentuais informados para peças [40] e serviços [50] diferente de 100%", percentuais.Message);

            // Any other TipoRateio: the two values are amounts and must make the deductible.
            var valores = Assert.Throws<BeltaroException>(() => modulo.SalvarPerFranquia(Franquia(1, 100, 300)));
            Assert.StartsWith("Valor da franquia [500] diferente da soma dos valores informados para peças [100] e serviços [300]", valores.Message);
        }

        [Fact]
        public void A_cent_left_by_rounding_the_percentages_comes_off_the_larger_share_and_the_split_is_accepted()
        {
            var franquia = Franquia(0, 50, 50);
            franquia.ValFranquia = 100.01m;

            // Past the checks the module writes to the database, which is not here.
            var erro = Record.Exception(() => new OfiOrdemServicoModulo().SalvarPerFranquia(franquia));

            Assert.DoesNotContain("Valor da franquia", erro?.Message ?? "");
            Assert.Equal((50.00m, 50.01m), (franquia.ValorPeca, franquia.ValorServico));
        }
    }
}
