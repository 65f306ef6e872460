/*
 * Shapes the inputs and outputs of a service-level report. One filter class carries company,
 * branch, a date range, a year-month value, three sales-channel switches and three drill-down
 * fields. Each result class bundles the pieces a screen needs, built from the shared cards, table
 * and chart structures at the bottom. Charts always travel inside EstruturaGrafico, which pairs a
 * DadosGraficoFormatado from MelveLin.Utils.Model with a chart-type string. Some results also
 * return id lists whose element types, int or string, match the *Detalhes filter fields.
 */
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
    #region GrauAtendimentoPadrao
    public class GrauAtendimentoFiltroPadraoResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public int AnoMes { get; set; }
        /// <summary>
        /// Each channel has its own flag, so any combination can be sent, including none; these
        /// classes do not require at least one.
        /// </summary>
        public bool ConsiderarCanalBalcao { get; set; }
        public bool ConsiderarCanalTelepeca { get; set; }
        public bool ConsiderarCanalOficina { get; set; }
        public int MotivoVendaPerdidaDetalhes { get; set; }
        public string ClasseABCDetalhes { get; set; }
        public string MobilidadeDetalhes { get; set; }
    }

    public class GrauAtendimentoPeriodoResult
    {
        public List<EstruturaCards> Cards { get; set; }
        public EstruturaTabela Tabela { get; set; }
        public EstruturaGrafico Grafico { get; set; }
    }

    public class GrauAtendimentoPeriodoMotivoVendaPerdidaResult
    {
        public EstruturaGrafico Grafico { get; set; }
        public List<int> ListaIdMotivoVendaPerdida { get; set; }
    }

    public class GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult
    {
        public EstruturaGrafico Grafico { get; set; }
    }

    public class GrauAtendimentoPeriodoCurvaABCResult
    {
        public EstruturaGrafico Grafico { get; set; }
        public List<string> ListaIdCurvaABC { get; set; }
    }

    public class GrauAtendimentoPeriodoCurvaABCDetalhesResult
    {
        public EstruturaGrafico Grafico { get; set; }
    }

    public class GrauAtendimentoMobilidadeEstoqueResult
    {
        public EstruturaGrafico Grafico { get; set; }
        public List<string> ListaIdMobilidade { get; set; }
    }

    public class GrauAtendimentoMobilidadeEstoqueDetalhesResult
    {
        public EstruturaGrafico Grafico { get; set; }
    }

    public class GrauAtendimentoConceitoStarClassResult
    {
        public EstruturaTabelaStarClass Tabela { get; set; }
        public EstruturaGrafico Grafico { get; set; }
    }
    #endregion

    #region EstruturasPadraoGrauAtendimento
    public class EstruturaCards
    {
        public string Titulo { get; set; }
        public decimal Percentual { get; set; }
    }

    public class EstruturaTabela
    {
        public List<string> TituloColunas { get; set; }
        public List<string> TituloLinhas { get; set; }
        /// <summary>
        /// A list of lists of decimals. Nothing here checks that its counts match TituloLinhas or
        /// TituloColunas, so whoever fills it must keep them aligned.
        /// </summary>
        public List<List<decimal>> DadosTabela { get; set; }
    }

    public class EstruturaGrafico
    {
        public DadosGraficoFormatado Grafico { get; set; }
        public string TipoGrafico { get; set; }
    }

    public class EstruturaTabelaStarClass
    {
        /// <summary>
        /// Unlike EstruturaTabela, the column headers here are objects, each a title with its own
        /// list of subtitles, so one header can carry several subheadings.
        /// </summary>
        public List<EstruturaColunaStarClass> TituloColunas { get; set; }
        public List<string> TituloLinhas { get; set; }
        public List<List<decimal>> DadosTabela { get; set; }
    }

    public class EstruturaColunaStarClass
    {
        public string Titulo { get; set; }
        public List<string> SubTitulo { get; set; }
    }
    #endregion
}
