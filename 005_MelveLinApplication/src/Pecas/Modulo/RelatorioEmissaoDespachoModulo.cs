/*
 * Produces the dispatch report as PDF bytes. PopulaDataSet fills an EmissaoDespachoDS dataset with
 * a header row read from the database plus the notes carried in the request model. GeraRelatorio
 * then has RelatoriosModulo render the EmissaoDespacho report from that dataset. The constructor
 * fixes the model and a fresh dataset for each instance.
 */
using System.Linq;
using Dapper;
using MelveLin.Application.Relatorios.DataSets;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using AspNetCore.Reporting;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// Módulo de Relatório de Emissão do Despacho.
    /// </summary>
    public class RelatorioEmissaoDespachoModulo : BaseModulo
    {
        /// <summary>
        /// The name passed to RelatoriosModulo.GeraRelatorio to pick the report definition.
        /// </summary>
        private const string NOME_RELATORIO = "EmissaoDespacho";
        private EmissaoDespachoDS DataSet;
        private GerarRelatorioDespachoNotasModel model;

        /// <summary>
        /// Construtor de RelatorioEmissaoDespachoModulo
        /// </summary>
        public RelatorioEmissaoDespachoModulo(GerarRelatorioDespachoNotasModel model, IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            this.DataSet = new EmissaoDespachoDS();
            this.model = model;
        }

        public byte[] GeraRelatorio()
        {
            // Must run before rendering, because the report is built from what the dataset holds
            // at that moment.
            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, renderType: RenderType.Pdf);
        }
        private void PopulaDataSet()
        {
            // The three tables are listed with commas and no join condition, each narrowed by its
            // own key, so a header row results only when the filial, the user and the client all
            // match.
            var sql = @"select GR.RAZAO_SOCIAL  as NomeRazaoSocial,
                           GR.NOME_FANTASIA as NomeEmpresa,
                           GU.NOME as NomeUsuario,
                           FC.NOME as NomeTransportadora
                      from GER_REVENDA GR, GER_USUARIO GU, FAT_CLIENTE FC
                     where GR.EMPRESA = :empresa
                       and GR.REVENDA = :revenda
                       and GU.USUARIO = :usuario
                       and FC.CLIENTE = :cliente";

            // The transport company is looked up as a FAT_CLIENTE client, with
            // model.Transportadora bound as :cliente.
            var dadosIniciais = DbContext.Obter<RelatorioEmissaoDespachoModel>(sql, new { model.Empresa, model.Revenda, usuario = model.Usuario, cliente = model.Transportadora });

            // The title is set in code, not read from the database.
            dadosIniciais.TituloRelatorio = "RELATÓRIO DE DESPACHO DE NOTA FISCAL";      

            // Each entry of model.ListaNotas goes into the DadosNotasDespacho table.
            GerenciadorDataSet.Insere(DataSet.DadosNotasDespacho, model.ListaNotas.ToArray());

            GerenciadorDataSet.Insere(DataSet.DadosIniciais, dadosIniciais);
        }
    }
}
