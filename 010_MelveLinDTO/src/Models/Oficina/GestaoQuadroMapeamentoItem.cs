/*
 * Holds the board's rows: each row keeps its level, title, display format and Ordem key, and lists
 * one GestaoQuadroMapeamentoItemTotal per column in Totais.
 */
using MelveLin.DTO.Models.CRM;

namespace MelveLin.DTO.Models.Oficina
{
    public class GestaoQuadroMapeamentoItem
    {
        public GestaoQuadroMapeamentoItem()
        { }

        public GestaoQuadroMapeamentoItem(int nivel, string titulo, EnumGestaoQuadroMapeamentoFormatoColuna formato, EnumGestaoQuadroMapeamentoItemOrdem ordem)
        {
            Nivel = nivel;
            Titulo = titulo;
            Formato = formato;
            Ordem = ordem;
        }

        public int Nivel { get; set; }
        public string Titulo { get; set; }
        public List<GestaoQuadroMapeamentoItemTotal> Totais { get; set; } = new List<GestaoQuadroMapeamentoItemTotal>();
        public EnumGestaoQuadroMapeamentoItemOrdem Ordem { get; set; }
        public EnumGestaoQuadroMapeamentoFormatoColuna Formato { get; set; }
    }

    /// <summary>
    /// One column of a board row: its title (month name, "Média" or the campaign), its total kept as text and the rows behind it.
    /// </summary>
    public class GestaoQuadroMapeamentoItemTotal
    {
        public GestaoQuadroMapeamentoItemTotal()
        { }

        public GestaoQuadroMapeamentoItemTotal(string titulo, decimal total)
        {
            Titulo = titulo;
            // Stored as text through decimal.ToString, which follows the current culture and keeps
            // the scale, so 12.50m becomes "12.50" or "12,50"; the row's Formato is not applied
            // here.
            Total = total.ToString();
        }

        public string Titulo { get; set; }
        public string Total { get; set; }
        /// <summary>
        /// Has no initializer, unlike Totais, so it stays null until a caller assigns a list.
        /// </summary>
        public List<GestaoQuadroMapeamentoItemTotalModel> Itens { get; set; }
    }
}
