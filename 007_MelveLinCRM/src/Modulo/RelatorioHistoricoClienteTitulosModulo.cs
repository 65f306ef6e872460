/*
 * Builds a customer title-history report and returns it as the byte array from the report
 * generator. The constructor keeps the request, and GeraRelatorio first fills the typed data set
 * and then renders it under a fixed report name. The data set gets a header built from the title
 * query's totals and first title, the title rows with dates turned into text, and a balance-detail
 * record. Missing query results fall back to zero or empty values instead of failing.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System;
using System.Globalization;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class RelatorioHistoricoClienteTitulosModulo
    {
        private readonly HistoricoClienteTitulosDS DataSet;
        private readonly ConsultaHistoricoClienteRequest Model;

        private const string NOME_RELATORIO = "HistoricoClienteTitulos";

        public RelatorioHistoricoClienteTitulosModulo(ConsultaHistoricoClienteRequest model)
        {
            DataSet = new HistoricoClienteTitulosDS();
            Model = model;
        }
        public byte[] GeraRelatorio()
        {
            // The generator reads the data set as it stands, so it must be populated first.
            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false);
        }

        private void PopulaDataSet()
        {
            CabecalhoRelatorioHistoricoClientesTitulos cabecalho = new();
            // The balance details are computed as of the current moment.
            DetalhesSituacaoSaldoCliente saldo = new FatClienteModulo().RetornaDetalhesCliente(Model.Empresa, Model.Revenda, Model.Cliente, DateTime.Now);
            var todos = new ConsultaHistoricoClienteModulo().MostraTitulos(Model, true);
            // The first title supplies the count fields and the fallback period, and it is null
            // when the query returns no titles.
            var primeirovalido = todos?.Titulos?.FirstOrDefault();

            cabecalho.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(Model.Empresa, Model.Revenda);
            cabecalho.NomeCliente = new FatClienteModulo().GetNomeCliente(Model.Cliente).Nome;
            cabecalho.Periodo = DeterminaPeriodoRelatorio(primeirovalido);

            // Each nullable total becomes zero when the query result or the field is missing.
            cabecalho.SaldoVlrPago = (decimal)(todos?.TotalPagamento).GetValueOrDefault();
            cabecalho.SaldoVencidas = (decimal)(todos?.TotalVencido).GetValueOrDefault();
            cabecalho.SaldoAVencer = (decimal)(todos?.TotalVencer).GetValueOrDefault();
            cabecalho.TotalTitulos = (decimal)(todos?.TotalTitulo).GetValueOrDefault();
            cabecalho.QtdPgVencidos = (int)(primeirovalido?.QtdPgVencidos).GetValueOrDefault();
            cabecalho.QtdPgVencer = (int)(primeirovalido?.QtdPgVencer).GetValueOrDefault();
            cabecalho.MediaDiasAtraso = (todos?.MediaDiasAtraso).GetValueOrDefault();
            // Takes the delay of the last title that has a positive delay, or 0 if no title is
            // overdue.
            cabecalho.DiasAtraso = (todos?.Titulos?.LastOrDefault(t => t.DiasAtraso > 0)?.DiasAtraso).GetValueOrDefault();

            if (todos?.Titulos != null)
            {
                foreach (var titulo in todos.Titulos)
                {
                    // The "/" in these formats follows the current culture's date separator,
                    // unlike the fixed pt-BR culture used for the period.
                    titulo.AuxDataEmissao = titulo.DataEmissao.HasValue ? titulo.DataEmissao.Value.ToString("dd/MM/yyyy") : null;
                    titulo.AuxDataPagamento = titulo.DataPagamento.HasValue ? titulo.DataPagamento.Value.ToString("dd/MM/yyyy") : null;
                    titulo.AuxDataVencimento = titulo.DataVencimento.HasValue ? titulo.DataVencimento.Value.ToString("dd/MM/yyyy") : null;
                }

                GerenciadorDataSet.Insere(DataSet.Titulos, todos.Titulos.ToArray());
            }
            // The header and balance rows are inserted even when there are no titles.
            GerenciadorDataSet.Insere(DataSet.DadosIniciais, cabecalho);
            GerenciadorDataSet.Insere(DataSet.DetalhesSituacaoSaldoCliente, saldo);
        }

        private string DeterminaPeriodoRelatorio(DTO.Models.CRM.TitulosConsultaHistoricoCliente titulo)
        {
            CultureInfo brCulture = new("pt-BR");
            // The period is empty only when there is no title and the request lacks either date.
            if (titulo == null && (!Model.DataInicio.HasValue || !Model.DataFinal.HasValue))
                return string.Empty;
            // A request date takes precedence, and only its date part is kept, while the title's
            // period bound fills whichever request date is absent.
            DateTime dtIni = Model.DataInicio.HasValue ? Model.DataInicio.Value.Date : titulo.PerIni.Value;
            DateTime dtFim = Model.DataFinal.HasValue ? Model.DataFinal.Value.Date : titulo.PerFim.Value;

            return dtIni.ToString("dd/MM/yyyy", brCulture) + " até " + dtFim.ToString("dd/MM/yyyy", brCulture);
        }
    }
}
