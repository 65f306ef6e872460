/*
 * Builds the VeiAgendaEntregaVeiculos report. The delivery schedule query runs with the filter
 * model given to the constructor, and each row gets a text rendering of its proposal's checklist.
 * The rows are then loaded into a typed DataSet, which the report engine renders with header
 * values into bytes.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using System;
using System.Data;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioAgendaEntregaVeiculoModel
    {
        private const string NOME_RELATORIO = "VeiAgendaEntregaVeiculos";
        private VeiAgendaEntregaVeiculo DataSet;
        private readonly AgendaEntregaVeiculosModel parametros;
        private readonly AgendaEntregaVeiculosModulo modulo = new AgendaEntregaVeiculosModulo();

        public RelatorioAgendaEntregaVeiculoModel(AgendaEntregaVeiculosModel parametros)
        {
            DataSet = new VeiAgendaEntregaVeiculo();
            modulo = new AgendaEntregaVeiculosModulo();
            this.parametros = parametros;
            // Makes legacy code-page encodings available through Encoding.GetEncoding, since .NET
            // Core does not include them by default; registering the same provider again on each
            // instance is allowed.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public byte[] GeraRelatorio()
        {

            // Must run first so DataSet holds the rows before rendering.
            PopulaDataSet();
            var revendaModulo = new Geral.Modulos.GerRevendaModulo();
            // Both this line and the next look up the company name for the same Empresa and
            // Revenda pair, so the Empresa and Revenda header values end up identical.
            var nomeRevendaEmpresa = revendaModulo.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            var nomeRevendaParametro = revendaModulo.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            var nomeUsuario = new Geral.Modulos.GerUsuarioModulo().ObterNomeUsuario(parametros.UsuarioLogado);
            var p = new System.Collections.Generic.Dictionary<string, string>
            {
                { "DataInicio", parametros.DataInicio.GetValueOrDefault(DateTime.Now).ToString("dd/MM/yyyy") },
                { "DataFim", parametros.DataFim.GetValueOrDefault(DateTime.Now).ToString("dd/MM/yyyy") },
                { "Empresa", nomeRevendaEmpresa},
                { "Revenda", nomeRevendaParametro},
                { "UsuarioLogado", nomeUsuario },
            };
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet,p);


        }


        private void PopulaDataSet()
        {
            var resultado = modulo.BuscarAgendaEntregaVeiculos(parametros);

            foreach (AgendaEntregaVeiculosResultadoModel linha in resultado)
            {
                var nomes = "";
                // Runs one checklist query per schedule row, keyed by that row's company,
                // dealership and proposal.
                var checkList = new Veiculo.Modulo.VeiPropostaCheckListModulo().ObterChecklist(
                                linha.Empresa,
                                linha.Revenda,
                                linha.Proposta
                            );

                foreach (var av in checkList)
                {
                    // Status 'S' prints a checked box, and any other status prints a blank one.
                    // For items A with S and B with N, nomes becomes "A [ X ]      B [   ]      ".
                    // An empty checklist leaves DesBasica as an empty string.
                    var item = av.Status == 'S' ? " X " : "   ";
                    nomes += av.DesCheckList + " [" + item + "]      ";
                }

                // This assignment compiles only because the row type is a class, so the change is
                // made on the object held in resultado that is filled into the table below.
                linha.DesBasica = nomes;
            }

            DataSet = (VeiAgendaEntregaVeiculo)GerenciadorDataSet.FillDataTable(DataSet, resultado, "AgendaEntregaVeiculosResultadoModel");
        }
    }
}
