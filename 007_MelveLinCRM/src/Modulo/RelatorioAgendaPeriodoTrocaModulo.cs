/*
 * Builds the period-exchange schedule report as bytes. GeraRelatorio creates a new
 * RelatorioAgendaPeriodoTrocaDs in the field. PopulaDataSet then fills two of its tables from
 * AgendaPeriodoTrocaModulo.Consultar and from the revenda data of GerRevendaModulo.
 * RelatoriosModulo.GeraRelatorio renders the result under NOME_RELATORIO. Because the field is
 * shared state, PopulaDataSet works only after GeraRelatorio has assigned it.
 */
using AspNetCore.Reporting;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    public class RelatorioAgendaPeriodoTrocaModulo: BaseModulo
    {
        private const string NOME_RELATORIO = "RelatorioAgendaPeriodoTroca";
        
        RelatorioAgendaPeriodoTrocaDs relAgendaPeriodoTrocaDs;

        public byte[] GeraRelatorio(FiltroAgendaPeriodoTrocaModel filtro)
        {
            relAgendaPeriodoTrocaDs = new RelatorioAgendaPeriodoTrocaDs();
            PopulaDataSet(filtro);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relAgendaPeriodoTrocaDs);
        }

        private void PopulaDataSet(FiltroAgendaPeriodoTrocaModel filtro)
        {
            try
            {
                // An empty query result stops the report with status 412 before any table is
                // filled.
                List<AgendaPeriodoTrocaModel> listaAgendaPeriodoTroca = new AgendaPeriodoTrocaModulo().Consultar(filtro);
                if (listaAgendaPeriodoTroca.Count == 0)
                    throw new BeltaroException("Nenhum registro encontrado.", null, 412);

                List<RelatorioAgendaPeriodoTrocaModel> listRelAgendaPeriodoTroca = new List<RelatorioAgendaPeriodoTrocaModel>();
                foreach (AgendaPeriodoTrocaModel agendaPeriodoTroca in listaAgendaPeriodoTroca)
                {
                    // Empresa and Revenda come from the filter, not the row; the name fields join
                    // code and name, so Cliente 15 with NomeCliente N reads '15 - N'.
                    RelatorioAgendaPeriodoTrocaModel relAgendaPeriodoTroca = new RelatorioAgendaPeriodoTrocaModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Contato = agendaPeriodoTroca.Contato,
                        Chassi = agendaPeriodoTroca.Chassi,
                        Veiculo = agendaPeriodoTroca.Veiculo,
                        NomeCliente = agendaPeriodoTroca.Cliente + " - " + agendaPeriodoTroca.NomeCliente,
                        RegiaoCliente = agendaPeriodoTroca.RegiaoCliente,
                        DescricaoPeriodoTroca = agendaPeriodoTroca.PeriodoTroca + " - " + agendaPeriodoTroca.DescricaoPeriodoTroca,
                        KmAtual = agendaPeriodoTroca.KmAtual,
                        DataVenda = agendaPeriodoTroca.DataVenda > DateTime.MinValue ? agendaPeriodoTroca.DataVenda.Value.Date.ToString() : null,
                        ProximoPeriodoTroca = agendaPeriodoTroca.ProximoPeriodoTroca,
                        NomeVendedor = agendaPeriodoTroca.Vendedor + " - " + agendaPeriodoTroca.NomeVendedor
                    };
                    listRelAgendaPeriodoTroca.Add(relAgendaPeriodoTroca);
                }

                // The revenda data fills DadosFiltro, and the mapped rows fill
                // RelatorioAgendamentoPeriodoTroca.
                DadosRevendaModel dadosRevenda = new GerRevendaModulo().ObterInformacoesRevenda(filtro.Empresa, filtro.Revenda);
                GerenciadorDataSet.Insere(relAgendaPeriodoTrocaDs.DadosFiltro, dadosRevenda);
                GerenciadorDataSet.Insere(relAgendaPeriodoTrocaDs.RelatorioAgendamentoPeriodoTroca, listRelAgendaPeriodoTroca.ToArray());
            }
            catch (BeltaroException ex)
            {
                // Only BeltaroException is caught and rebuilt with the same message and status
                // code; other exceptions pass through unchanged.
                throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
            }
        }
    }
}
