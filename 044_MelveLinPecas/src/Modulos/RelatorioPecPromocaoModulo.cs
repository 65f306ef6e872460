/*
 * Renders the promotion report as a PDF from data the caller supplies: the promotion items and one
 * general header. Nothing is queried here; PopulaDataSet copies both into the typed dataset and
 * GeraRelatorio renders it.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Pecas;
using AspNetCore.Reporting;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioPecPromocaoModulo
    {
        private const string NOME_RELATORIO = "PecPromocao";

        private PecPromocaoDS DataSet;

        List<PecPromocaoItemReturnModel> _PromocaoItens;
        RelatorioPromocaoDadosGeralModel _DadosGerais;

        /// <summary>
        /// Only keeps the references; the list is read when GeraRelatorio runs, so changes the
        /// caller makes before then appear in the report.
        /// </summary>
        public RelatorioPecPromocaoModulo(List<PecPromocaoItemReturnModel> promocaoItens, RelatorioPromocaoDadosGeralModel dadosGerais)
        {
            DataSet = new PecPromocaoDS();

            _PromocaoItens = promocaoItens;
            _DadosGerais = dadosGerais;
        }

        public byte[] GeraRelatorio()
        {
            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            GerenciadorDataSet.Insere(DataSet.PromocaoItens, _PromocaoItens.ToArray());
            GerenciadorDataSet.Insere(DataSet.DadosGerais, _DadosGerais);
        }

    }
}
