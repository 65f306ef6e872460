/*
 * Builds the attended-services report as Excel bytes. It fetches the detail record for the given
 * parameters, adds the company trade name, legal name and the user's name as a header row, and
 * renders the PecAtendimentosAtendidos template. The detail object goes into the Detalhes table as
 * a single row, and its ItensDoAtendimento collection fills ItensAtendimento.
 */
using System;
using System.Linq;
using System.Text;

using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using AspNetCore.Reporting;

namespace MelveLin.Pecas.Modulos
{
    public class PecRelatorioAtendimentosAtendidosModulo
    {
        private const string NOME_RELATORIO = "PecAtendimentosAtendidos";

        private PecAtendimentosAtendidosDS DataSet;
        private readonly PecParametrosAtendimentosAtendidosDetalhesModel parametros;
        private readonly int usuario;

        public PecRelatorioAtendimentosAtendidosModulo(PecParametrosAtendimentosAtendidosDetalhesModel parametros, int usuario)
        {
            this.DataSet = new PecAtendimentosAtendidosDS();
            this.parametros = parametros;
            this.usuario = usuario;
            // Registers code-page encodings before rendering, in the same way as the other report
            // modules in this namespace.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Chama método para popular dataset e gera o arquivo com o relatório
        /// </summary>
        /// <returns>Byte array</returns>
        public byte[] GeraRelatorio()
        {
            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.EXCEL);
        }

        private void PopulaDataSet()
        {
            var dadosGerais = new PecRelatorioAtendimentosAtendidosModel();
            var relatorio = new PecAtendimentosAtendidosModulo().ConsultaAtendimentosAtendidosDetalhes(parametros);
            var rev = new GerRevendaModulo();

            dadosGerais.NomeEmpresa = rev.RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            dadosGerais.RazaoSocial = rev.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            dadosGerais.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);

            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosGerais);
            GerenciadorDataSet.Insere(DataSet.Detalhes, relatorio);
            // ItensDoAtendimento is enumerated with ToArray, so the detail lookup must return it
            // non-null.
            GerenciadorDataSet.Insere(DataSet.ItensAtendimento, relatorio.ItensDoAtendimento.ToArray());
        }
    }
}
