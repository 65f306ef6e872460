/*
 * Describes an advance title with optional value and origin. AdiantamentoGerarProposta adds a
 * Condicao by inheritance. ValidaAdiantamentos groups the full list, the selected item and the
 * selected and purchase values for one check.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Veiculo
{
    public class AdiantamentoResult
    {

        public int EmpresaTitulo { get; set; }
        public int RevendaTitulo { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public int Cliente { get; set; }
        public string Tipo { get; set; }
        /// <summary>
        /// Nullable, while ValorSelecionado and ValorCompra are non-nullable, so null must be
        /// handled when copying across.
        /// </summary>
        public decimal? Valor { get; set; }
        public int? Origem { get; set; }
        public string DesOrigem { get; set; }
    }

    /// <summary>
    /// Inherits every AdiantamentoResult field and adds Condicao, so it can go wherever an
    /// AdiantamentoResult is expected.
    /// </summary>
    public class AdiantamentoGerarProposta : AdiantamentoResult
    {
        public int Condicao { get; set; }
    }

    public class ValidaAdiantamentos
    {
        public List<AdiantamentoResult> ListaOriginal { get; set; }
        public AdiantamentoResult ItemSelecionado { get; set; }
        public decimal ValorSelecionado { get; set; }
        public decimal ValorCompra { get; set; }
    }
}
