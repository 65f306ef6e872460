/*
 * Runs the RENNOTIA warranty request query on a recorded context that holds two registered
 * answers: one invoice row, and one inclusion of an SG with number zero. It then checks that the
 * report line with SG number 0 carries the parts total from the inclusion answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The warranty request report lines, built from answers the test sets.</summary>
    public class RENNOTIASolicitacaoGarantiaTests
    {
        [Fact]
        public void The_last_invoice_group_gets_its_uncovered_amounts_line()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<InformacoesSGModel>)] = new List<InformacoesSGModel>
            {
                new InformacoesSGModel { Empresa = 1, Revenda = 1, NroOs = 10, NumeroSg = 7, NumeroNotaFiscal = 500, TipoRegistro = 3, Status = 'A', VlrItem = 80 }
            };
            contexto.Respostas[typeof(IncluiSGZeradaModel)] = new IncluiSGZeradaModel { Empresa = 1, Revenda = 1, NroOs = 10, NumeroNotaFiscal = 500, TotalPecas = 20 };

            var linhas = ContextoGravado.Modulo<RENNOTIASolicitacaoGarantiaModulo>(contexto.Contexto).ConsultaRENNOTIASolicitacaoGarantia(
                new ConsultaRENNOTIASolicitacaoGarantiaRequest { TipoData = 1, DataInicial = new DateTime(2024, 1, 1), DataFinal = new DateTime(2024, 1, 31), Status = 1 });

            // Single also fails when there are no lines with NumeroSG 0 or several of them. The
            // expected 20 is TotalPecas of the registered inclusion answer, not the 80 VlrItem of
            // the invoice row.
            Assert.Equal(20, linhas.Single(l => l.NumeroSG == 0).ValorPecasRemessa);
        }
    }
}
