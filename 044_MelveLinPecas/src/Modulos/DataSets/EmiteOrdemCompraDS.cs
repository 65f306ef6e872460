/*
 * Groups the four typed report tables under one DataSet named EmiteOrdemCompraDS. Each table is
 * created once in the constructor and exposed through a read-only property, so callers fill rows
 * through the property while the report reaches the same table by name.
 */
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the EmiteOrdemCompra report (RelatorioEmiteOrdemCompraModulo): tables DadosOrdemCompra, DadosIniciais,
    /// DadosResumo, DadosTotalizador, each with the columns of the model it is filled from.
    /// </summary>
    public class EmiteOrdemCompraDS : DataSet
    {
        /// <summary>
        /// Getter-only properties, so the table objects are fixed at construction and cannot be
        /// swapped later.
        /// </summary>
        public TabelaRelatorio<ConsultaOrdensCompraResponse> DadosOrdemCompra { get; }
        public TabelaRelatorio<RelatorioEmiteOrdemCompraDadosIniciaisModel> DadosIniciais { get; }
        public TabelaRelatorio<RelatorioEmiteOrdemCompraDadosResumoModel> DadosResumo { get; }
        public TabelaRelatorio<RelatorioEmiteOrdemCompraTotalizadorModel> DadosTotalizador { get; }

        /// <summary>
        /// Each table is added to Tables right after it is created. The insertion order makes
        /// DadosOrdemCompra, DadosIniciais, DadosResumo and DadosTotalizador indexes 0 to 3, and
        /// the string given to each constructor is the name by which it is found in Tables.
        /// </summary>
        public EmiteOrdemCompraDS()
        {
            DataSetName = "EmiteOrdemCompraDS";
            DadosOrdemCompra = new TabelaRelatorio<ConsultaOrdensCompraResponse>("DadosOrdemCompra");
            Tables.Add(DadosOrdemCompra);
            DadosIniciais = new TabelaRelatorio<RelatorioEmiteOrdemCompraDadosIniciaisModel>("DadosIniciais");
            Tables.Add(DadosIniciais);
            DadosResumo = new TabelaRelatorio<RelatorioEmiteOrdemCompraDadosResumoModel>("DadosResumo");
            Tables.Add(DadosResumo);
            DadosTotalizador = new TabelaRelatorio<RelatorioEmiteOrdemCompraTotalizadorModel>("DadosTotalizador");
            Tables.Add(DadosTotalizador);
        }
    }
}
