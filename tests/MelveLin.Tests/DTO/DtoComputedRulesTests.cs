/*
 * Builds DTOs with chosen values and checks the properties they compute: totals, margins and
 * rates, flags read from stored single-letter codes, Scania file segments, the next monthly
 * schedule date, the default direct-sale filter and the Reinf event fields. Each assertion pins
 * one rule to worked numbers.
 */
using System;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Televendas;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.DTO
{
    /// <summary>The computed properties of the DTOs that carry a rule: totals, flags read from stored codes, file and event formats.</summary>
    public class DtoComputedRulesTests
    {
        [Fact]
        public void Totals_and_margins_are_computed_from_their_parts()
        {
            // Net services are 100 − 10 − 5 − 1 = 84, and net parts are 50 − 4 − 2 − 1 = 43. The
            // gross total is 100 + 50 = 150, and the net total is 84 + 43 = 127.
            var atendimento = new CalcularValoresEDescontosAtendimentoResult
            {
                TotalServicos = 100, DescontoServicos = 10, DescontoFranquiaServicos = 5, DescontoServicosBeltaroPromo = 1,
                TotalPecas = 50, DescontoPecas = 4, DescontoFranquiaPecas = 2, DescontoPecasBeltaroPromo = 1
            };
            Assert.Equal(84, atendimento.TotalLiquidoServicos);
            Assert.Equal(43, atendimento.TotalLiquidoPecas);
            Assert.Equal(150, atendimento.Total);
            Assert.Equal(127, atendimento.TotalLiquido);

            // Sales are 100 + 50 = 150, and profit is 150 − 60 − 20 = 70. The conversion rate is 2
            // invoices in 3 visits, which gives 66, a whole number. With no visits the rate is 0.
            var analise = new ObterTotaisAbaAnaliseModel { ValorPecas = 100, ValorServicos = 50, CustoPecas = 60, CustoServicos = 20, NfEmitidas = 2, Atendimentos = 3 };
            Assert.Equal(150m, analise.Vendas);
            Assert.Equal(70m, analise.Lucro);
            Assert.Equal(66, analise.TaxaConversao);
            Assert.Equal(0, new ObterTotaisAbaAnaliseModel { NfEmitidas = 2 }.TaxaConversao);

            Assert.Equal(100m, new NumeroOrcamentoModel { ValorLiquido = 90, ValorDesconto = 10 }.ValorBruto);
        }

        [Fact]
        public void Flags_read_their_stored_codes()
        {
            // Only an uppercase 'S' counts. Lowercase 's' and the default char don't.
            Assert.True(new IdentificadorClienteSMSModel { EnviarMensagemSms = 'S' }.RevendaEnviaMensagemSms);
            Assert.False(new IdentificadorClienteSMSModel { EnviarMensagemSms = 's' }.RevendaEnviaMensagemSms);
            Assert.False(new IdentificadorClienteSMSModel().RevendaEnviaMensagemSms);
            // The client receives SMS only with both the area code and the number, not with the
            // number alone.
            Assert.False(new IdentificadorClienteSMSModel { AceitaSms = 'S', TelefoneCelular = 999999999 }.ClienteRecebeMensagemSms);
            Assert.True(new IdentificadorClienteSMSModel { AceitaSms = 'S', DddCelular = 11, TelefoneCelular = 999999999 }.ClienteRecebeMensagemSms);

            // Both 'R' and 'N' count as done, and 'P' does not.
            Assert.True(new OfiFichaPeriodicosModel { Status = 'R' }.Realizado);
            Assert.True(new OfiFichaPeriodicosModel { Status = 'N' }.Realizado);
            Assert.False(new OfiFichaPeriodicosModel { Status = 'P' }.Realizado);

            // All four contact codes must be set. Leaving out the traffic origin is enough to
            // fail.
            Assert.True(new CacParametroRegistroVisitaModel { FormaContatoRegVis = 1, TipoContatoRegVis = 2, SubTipoContatoRegVis = 3, OrigemTrafegoRegVis = 4 }.PossuiConfiguracaoContato);
            Assert.False(new CacParametroRegistroVisitaModel { FormaContatoRegVis = 1, TipoContatoRegVis = 2, SubTipoContatoRegVis = 3 }.PossuiConfiguracaoContato);

            // The service-order number wins when it is nonzero, otherwise the budget number is
            // used.
            Assert.Equal(7, new PedidoTransferenciaSimplificadaModel { NroOs = 7, NroOrcamento = 15 }.NroOsOrcamento);
            Assert.Equal(15, new PedidoTransferenciaSimplificadaModel { NroOs = 0, NroOrcamento = 15 }.NroOsOrcamento);
        }

        [Fact]
        public void Scania_file_segments_write_dates_and_decimals_in_the_file_format_and_read_the_header()
        {
            // The date is written as ddMMyyyy, and the comma decimal becomes a point.
            var roa = new ScaSegmentoRoaModel { DataDocumento = new DateTime(2024, 3, 5), ValorTotal = "1234,56" };
            Assert.Equal("05032024", roa.Data);
            Assert.Equal("1234.56", roa.Total);

            // The second field, 123, is written as S123N, and the third is the document type. A
            // header with only three fields throws.
            var unh = new ScaSegmentoUnhModel("UNH+123+INV+00000001");
            Assert.Equal("S123N", unh.Concessionaria);
            Assert.Equal("INV", unh.TipoDocumento);
            Assert.Throws<BeltaroException>(() => new ScaSegmentoUnhModel("UNH+123+INV"));
        }

        [Fact]
        public void A_monthly_schedule_on_the_last_day_moves_to_the_next_month_end()
        {
            // From 31/01/2024, the next run falls on 29/02/2024, the end of the leap-year
            // February.
            var agendamento = new GerAgendamentoModel { Situacao = 'L', Frequencia = 'M', DiaGeracao = "0", UltimaGeracao = new DateTime(2024, 1, 31) };
            Assert.Equal(new DateTime(2024, 2, 29), agendamento.BrirazoGeracao);
        }

        [Fact]
        public void Direct_sale_filter_without_a_sale_type_takes_every_type()
        {
            // With no sale type chosen, the filter lists both 'D' and 'F'.
            Assert.Equal("'D','F'", new MelveLin.DTO.Models.Veiculo.VeiControleFinanceiroVendaDiretaFiltroModel().FiltroTipoVenda);
        }

        [Fact]
        public void Reinf_events_send_the_cnpj_root_and_the_year_month_period()
        {
            // A 14-digit CNPJ keeps its first 8 digits. Null stays null, and a shorter value is
            // kept whole.
            Assert.Equal("12345678", new FatEFDEvtPgtoCredPFModel { NrInsc = "12345678000190" }.NrInsc);
            Assert.Null(new FatEFDEvtPgtoCredPFModel().NrInsc);
            Assert.Equal("1234", new FatEFDEvtPgtoCredPFModel { NrInsc = "1234" }.NrInsc);
            Assert.Null(new FatEFDEvtPgtoCredPJModel().NrInsc);
            // The period keeps only the year and month of the date given.
            Assert.Equal("2023-04", new FatEFDEvtPgtoCredPJModel { PerApur = "2023-04-15" }.PerApur);
        }
    }
}
