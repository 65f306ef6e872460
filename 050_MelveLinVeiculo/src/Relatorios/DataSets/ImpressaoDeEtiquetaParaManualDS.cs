/*
 * Builds an empty set of four tables that all take ResultadoQueryImpressaoManualProprietario rows
 * and differ only by name. The constructor creates and adds each one. Callers then fill them
 * through TabelaDataSet.Insere, which passes the rows on to GerenciadorDataSet.Insere. Until the
 * constructor assigns them, the get-only properties are null.
 */
using MelveLin.DTO.Models.Veiculo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the owner's-manual label printing (RelatorioImpressaoEtiquetaParaManual): one
    /// table of ResultadoQueryImpressaoManualProprietario rows per label sheet layout (Pimaco A4263,
    /// 6185 and 6183 with its second column).
    /// </summary>
    public class ImpressaoDeEtiquetaParaManualDS : DataSet
    {
        public TabelaDataSet<ResultadoQueryImpressaoManualProprietario> DadosEtiquetaPimacoA4263 { get; }
        public TabelaDataSet<ResultadoQueryImpressaoManualProprietario> DadosEtiquetaPimaco6185 { get; }
        public TabelaDataSet<ResultadoQueryImpressaoManualProprietario> DadosEtiquetaPimaco6183 { get; }
        /// <summary>
        /// Has the same columns as DadosEtiquetaPimaco6183 but is a table of its own, so rows
        /// inserted here stay out of the 6183 table.
        /// </summary>
        public TabelaDataSet<ResultadoQueryImpressaoManualProprietario> DadosEtiquetaPimaco6183aux { get; }

        public ImpressaoDeEtiquetaParaManualDS()
        {
            DataSetName = "ImpressaoDeEtiquetaParaManualDS";
            DadosEtiquetaPimacoA4263 = new TabelaDataSet<ResultadoQueryImpressaoManualProprietario>("DadosEtiquetaPimacoA4263");
            Tables.Add(DadosEtiquetaPimacoA4263);
            DadosEtiquetaPimaco6185 = new TabelaDataSet<ResultadoQueryImpressaoManualProprietario>("DadosEtiquetaPimaco6185");
            Tables.Add(DadosEtiquetaPimaco6185);
            DadosEtiquetaPimaco6183 = new TabelaDataSet<ResultadoQueryImpressaoManualProprietario>("DadosEtiquetaPimaco6183");
            Tables.Add(DadosEtiquetaPimaco6183);
            DadosEtiquetaPimaco6183aux = new TabelaDataSet<ResultadoQueryImpressaoManualProprietario>("DadosEtiquetaPimaco6183aux");
            // Tables.Add rejects a second table with a name already in the set, so all four names
            // must stay distinct.
            Tables.Add(DadosEtiquetaPimaco6183aux);
        }
    }
}
