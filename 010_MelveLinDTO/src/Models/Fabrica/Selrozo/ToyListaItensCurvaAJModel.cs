/*
 * Shapes for an ABC/XYZ item-curve listing. They hold item counts per class pair, demand and
 * frequency bands with inactivity day ranges, and per-class rows that combine those bands with an
 * item count and percentage. A result type holds the totals, the rows and an optional exported
 * file.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyListaItensCurvaAJItemRevendaModel
    {
        public string classeABC { get; set; }
        public string classeXYZ { get; set; }
        public int quantidadeItens { get; set; }
    }

    public class ToyListaItensCurvaAJFaixaDemandas
    {
        public decimal demandaInicial { get; set; }
        public decimal demandaFinal { get; set; }
        public decimal frequenciaInicial { get; set; }
        public decimal frequenciaFinal { get; set; }
        public int inatividadeDe { get; set; }
        public int inatividadeAte { get; set; }
    }

    public class ListaItensCurvaAJ
    {
        public string? classeSubClasse { get; set; }
        public decimal demandaInicial { get; set; }
        public decimal demandaFinal { get; set; }
        public decimal frequenciaInicial { get; set; }
        public decimal frequenciaFinal { get; set; }
        public int inatividadeDe { get; set; }
        public int inatividadeAte { get; set; }
        public int quantidadeItens { get; set; }
        /// <summary>
        /// percentualItem is stored as given; nothing here derives it from quantidadeItens or ties
        /// it to PercentualItemTotal.
        /// </summary>
        public decimal percentualItem { get; set; }
    }

    public class ToyListaItensCurvaAJResult
    {
        public int QuantidadeItensTotal { get; set; }
        public decimal PercentualItemTotal { get; set; }
        public List<ListaItensCurvaAJ> ListaItensCurvaAJ { get; set; }
        public string NomeArquivo { get; set; }
        public object? Arquivo { get; set; }
    }
}
