/*
 * Calls the static helpers of FatEfdReinfConsistencias directly. RetornarCnpjDaRequest takes the
 * CNPJ from the company list when one is given, otherwise from the event id, and refuses with
 * REINF0010 when neither yields one. MontarParamerosPossuiNfPeriodo builds the parameters of the
 * invoice-in-period check for event 4020.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// EFD-Reinf: which CNPJ a request names, and the parameters of the "beneficiary has an invoice in the period" check.
    /// </summary>
    public class EfdReinfConsistenciasTests
    {
        [Fact]
        public void The_company_list_wins_and_without_it_the_cnpj_root_comes_from_the_event_id()
        {
            var empresas = new List<Empresa> { new Empresa { Cnpj = "11222333000181" }, new Empresa { Cnpj = "99888777000166" } };
            const string id = "ID1445556660001992024051012000000001";

            // With two companies, the first company's CNPJ is returned rather than the root taken
            // from the id.
            Assert.Equal("11222333000181", FatEfdReinfConsistencias.RetornarCnpjDaRequest(empresas, id));
            // The expected root 44555666 is the eight digits that follow the leading ID1 of the
            // id.
            Assert.Equal("44555666", FatEfdReinfConsistencias.RetornarCnpjDaRequest(new List<Empresa>(), id));
        }

        [Fact]
        public void No_id_and_no_company_or_a_company_without_cnpj_is_refused()
        {
            // A blank id with a null list fails. A company with an empty CNPJ also fails, even
            // when a usable id is present.
            var semNada = Assert.Throws<BeltaroException>(() => FatEfdReinfConsistencias.RetornarCnpjDaRequest(null, " "));
            var semCnpj = Assert.Throws<BeltaroException>(() => FatEfdReinfConsistencias.RetornarCnpjDaRequest(new List<Empresa> { new Empresa { Cnpj = "" } }, "ID1445556660001992024051012000000001"));

            Assert.Contains("[Erro REINF0010]", semNada.Message);
            Assert.Contains("[Erro REINF0010]", semCnpj.Message);
        }

        [Fact]
        public void Event_4020_splits_the_period_and_takes_the_pj_beneficiary()
        {
            var evento = new FatEvtPgtoCredPJRequest { PerApur = "2024-05", NrInscEstab = "11222333000181", IdeBenef = new IdeBenef { CnpjBenef = "44555666000199" } };
            var pagamento = new InfoPgto { DtFG = new DateTime(2024, 5, 10), NroNfse = "123", SerieNfse = "A1", NrInscEstab = "11222333000262" };

            var param = FatEfdReinfConsistencias.MontarParamerosPossuiNfPeriodo(evento, "S", "ORACLE", pagamento);

            Assert.Equal("2024", param.Ano);
            Assert.Equal("05", param.Mes);
            Assert.Equal("4020", param.evento);
            // PerApur is split at the hyphen into Ano and Mes, and DtFG is formatted with slashes.
            Assert.Equal("2024/05/10", param.DtFg);
            // The beneficiary comes from IdeBenef, not from the NrInscEstab of the event or of the
            // payment.
            Assert.Equal("44555666000199", param.CpfCnpjBenef);
        }
    }
}
