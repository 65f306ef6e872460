using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Remaining balance of a proposal in the financial query (ValidaSaldoRestanteProposta): every
    /// listed payment is subtracted from the total, and advance (AD), cheque (CH) and "CT" titles
    /// already in use are collected as keys so they are not offered again.
    /// </summary>
    public class ConsultaFinanceiraSaldoPropostaTests
    {
        private static RetornaCondicaoPagamentoConsultaPropostaModel Pagamento(string tipo, decimal valor, long titulo, string duplicata, int numero) => new()
        {
            Empresa = 1,
            Revenda = 2,
            Proposta = 300,
            Negociacao = 1,
            NumeroPagamento = numero,
            RevendaTitulo = 3,
            Cliente = 4455,
            Titulo = titulo,
            Duplicata = duplicata,
            Tipo = tipo,
            ValPagamento = valor
        };

        [Fact]
        public void Balance_subtracts_every_payment_and_collects_the_used_titles_by_type()
        {
            var modelo = new ValidaSaldoRestantePropostaModel
            {
                ValorTotalProposta = 10000.00m,
                ListaCondicaoPagamento = new List<RetornaCondicaoPagamentoConsultaPropostaModel>
                {
                    Pagamento("AD", 2000m, 778, "01", 1),
                    Pagamento("CH", 1500.25m, 900, "A", 2),
                    Pagamento("CT", 1000m, 901, "B", 3),
                    Pagamento("AD", 500m, 779, "02", 4),
                    Pagamento("DN", 1000m, 902, "C", 5)
                }
            };

            var saldo = new ConsultaFinanceiraPropostaModulo().ValidaSaldoRestanteProposta(modelo);

            // 10000 - (2000 + 1500.25 + 1000 + 500 + 1000); the "DN" payment only counts in the sum.
            Assert.Equal(3999.75m, saldo.SaldoRestante);
            // Advance key: store of the title, customer, title and duplicate, quoted for an IN list.
            Assert.Equal("'3445577801','3445577902'", saldo.AdJaUtilizados);
            Assert.Equal("'900A'", saldo.ChJaUtilizados);
            Assert.Equal("'901B'", saldo.CtJaUtilizados);
            // Plain advance list: key, value padded to 17 digits and the payment's own key, one entry per advance.
            Assert.Equal(new[]
            {
                "3445577801,00000000000002000,1,2,300,1,1",
                "3445577902,00000000000000500,1,2,300,1,4"
            }, saldo.AdJaUtilizadosLista.Split(';', System.StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void Overpaid_proposal_gives_a_negative_balance_and_no_titles_in_use()
        {
            var saldo = new ConsultaFinanceiraPropostaModulo().ValidaSaldoRestanteProposta(new ValidaSaldoRestantePropostaModel
            {
                ValorTotalProposta = 800m,
                ListaCondicaoPagamento = new List<RetornaCondicaoPagamentoConsultaPropostaModel> { Pagamento("DN", 1000m, 1, "X", 1) }
            });

            Assert.Equal(-200m, saldo.SaldoRestante);
            Assert.Equal("", saldo.AdJaUtilizados);
            Assert.Equal("", saldo.AdJaUtilizadosLista);
            Assert.Equal("", saldo.ChJaUtilizados);
            Assert.Equal("", saldo.CtJaUtilizados);
        }
    }
}
