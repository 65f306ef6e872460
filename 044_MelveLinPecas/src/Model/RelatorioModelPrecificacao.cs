/*
 * Pricing report request: the chosen columns in FiltroRelatorio, each with field, header and
 * width, plus the PecItemPrecificacaoResult rows. DadosRelatorioPrecificacao keeps one column set
 * in static properties.
 */
using System.Collections.Generic;

namespace MelveLin.Pecas.Model
{

    public class RelatorioModelPrecificacao
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public List<FiltroRelatorioPrecificacaoModel>? FiltroRelatorio { get; set; }
        public List<PecItemPrecificacaoResult> DadosRelatorio { get; set; }
    }
    public class FiltroRelatorioPrecificacaoModel
    {
        public string Field { get; set; }
        public string Header { get; set; }
        public float Width { get; set; }
    }

    /// <summary>
    /// Static properties hold one value for the whole process, so every request and thread reads
    /// and overwrites the same column set.
    /// </summary>
    public static class DadosRelatorioPrecificacao
    {
        public static List<FiltroRelatorioPrecificacaoModel>? filtroRelatorio { get; set; }

        // Número de Colunas configuradas para o relatório
        public static int nroColunas { get; set; }

        // Tamanho das colunas
        public static float[] larguraColunas { get; set; }
    }
}
