/*
 * Builds the warranty request (S.G.) report and returns it as bytes. GeraRelatorio clears the
 * instance's data set, fills it, then renders it by report name. Filling inserts a header with the
 * dealer's names, a title and the user's name, followed by the consulted rows with their dates
 * formatted as text. A single totals row comes last, summed by the static totalizer from the same
 * rows.
 */
using System.Collections.Generic;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RelatorioRennotiaSolicitacaoGarantiaModulo
        : BaseModulo
    {
        #region Atributos
        private const string NOME_RELATORIO = "RENNOTIASolicitacaoGarantia";
        /// <summary>
        /// Created once per instance and reused across calls; GeraRelatorio clears it before each
        /// fill.
        /// </summary>
        private readonly RENNOTIASolicitacaoGarantiaDS dataSet = new RENNOTIASolicitacaoGarantiaDS();
        #endregion

        #region ImprimirRelatorio

        public byte[] GeraRelatorio(ConsultaRENNOTIASolicitacaoGarantiaRequest request)
        {
            // Emptied first so that a second call on the same object does not keep rows from the
            // previous one.
            dataSet.Clear();
            PopulaDataSet(request);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet);
        }

        private void PopulaDataSet(ConsultaRENNOTIASolicitacaoGarantiaRequest request)
        {
            var dadosGerais = new DadosCabecalhoRelatorioConsultaGarantiaRENNOTIAModel();

            // Two separate dealer module instances serve the trade-name and legal-name lookups.
            dadosGerais.NomeEmpresa = new GerRevendaModulo().RetornaNomeFantasia(request.Empresa, request.Revenda);
            dadosGerais.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(request.Empresa, request.Revenda);
            dadosGerais.Titulo = "Relatório - Solicitação de Garantia (S.G.)";
            dadosGerais.Usuario = UsuariosModulo.BuscaNomeDoUsuario(request.Usuario);

            var dados = new RENNOTIASolicitacaoGarantiaModulo().ConsultaRENNOTIASolicitacaoGarantia(request);

            // Totals are summed before the loop below; the loop only sets text date fields, so the
            // sums are unaffected.
            var totalizadores = CalculaTotalizadoresConsultaSolicitacaoGarantiaRennotia(dados);

            // Fills the text dates the report shows; a null date leaves its text field unset.
            foreach (var item in dados)
            {
                if (item.DataBaixa != null)
                {
                    // In a custom format "/" is the current culture's date separator, so the
                    // output can differ from "15/03/2024" under another culture.
                    item.FormataDataBaixa = item.DataBaixa.Value.ToString("dd/MM/yyyy");
                }
                if (item.DataRemessa != null)
                {
                    item.FormataDataRemessa = item.DataRemessa.Value.ToString("dd/MM/yyyy");
                }
            }

            GerenciadorDataSet.Insere(
                dataSet.DadosGerais,
                dadosGerais
            );

            // The formatted rows go in as one array, then the single totals row.
            GerenciadorDataSet.Insere(
                dataSet.DadosConsulta,
                dados.ToArray()
            );
            GerenciadorDataSet.Insere(
                dataSet.DadosTotalizadoresTabela,
                totalizadores
            );
        }

        /// <summary>
        /// Adds up each value column over all rows, then forms four grand totals as parts plus
        /// labour. With one row of parts remittance 100 and labour remittance 50, TotalValorRemessa
        /// is 150. An empty list returns the new object's starting values.
        /// </summary>
        static MostraTotalizadoresRelatorioSolicitacaoGarantiaRENNOTIA CalculaTotalizadoresConsultaSolicitacaoGarantiaRennotia(
            List<SGZeradaModel> dados)
        {
            var totalizadores = new MostraTotalizadoresRelatorioSolicitacaoGarantiaRENNOTIA();
            foreach (var item in dados)
            {
                totalizadores.TotalValorPecasRemessa += item.ValorPecasRemessa;
                totalizadores.TotalValorMobraRemessa += item.ValorMobraRemessa;
                totalizadores.TotalValorPecasBaixa += item.ValorPecasBaixa;
                totalizadores.TotalValorMobraBaixa += item.ValorMobraBaixa;
                totalizadores.TotalValorPecasMaior += item.ValorPecasMaior;
                totalizadores.TotalValorMobraMaior += item.ValorMobraMaior;
                totalizadores.TotalValorPecasMenor += item.ValorPecasMenor;
                totalizadores.TotalValorMobraMenor += item.ValorMobraMenor;
                // Advances are summed on their own and do not enter any grand total.
                totalizadores.TotalAdiantamento += item.Adiantamento;
            }

            // Grand totals are computed only after the loop has finished summing every column.
            totalizadores.TotalValorRemessa = totalizadores.TotalValorPecasRemessa + totalizadores.TotalValorMobraRemessa;
            totalizadores.TotalValorBaixa = totalizadores.TotalValorPecasBaixa + totalizadores.TotalValorMobraBaixa;
            totalizadores.TotalMaior = totalizadores.TotalValorMobraMaior + totalizadores.TotalValorPecasMaior;
            totalizadores.TotalMenor = totalizadores.TotalValorPecasMenor + totalizadores.TotalValorMobraMenor;

            return totalizadores;
        }

        #endregion
    }
}
