/*
 * One inventory divergence row: item identity, optional group and category, up to four regular and
 * four boutique counts, the regular and boutique divergence, an inverted code, an edit form of the
 * item, and the location both as a whole string and split into zone, street, shelf unit, shelf and
 * number.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDivergenciasInventarioModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string DesItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public int ItemEstoque { get; set; }
        public int? Grupo { get; set; }
        public int? Categoria { get; set; }
        /// <summary>
        /// Every count and divergence is a nullable decimal, so a count not taken stays null and is
        /// told apart from a real 0.
        /// </summary>
        public decimal? ContagemBoutique1 { get; set; }
        public decimal? ContagemBoutique2 { get; set; }
        public decimal? ContagemBoutique3 { get; set; }
        public decimal? ContagemBoutique4 { get; set; }
        public decimal? Contagem1 { get; set; }
        public decimal? Contagem2 { get; set; }
        public decimal? Contagem3 { get; set; }
        public decimal? Contagem4 { get; set; }
        public decimal? Divergencia { get; set; }
        public decimal? DivergenciaBoutique { get; set; }
        public string Locacao { get; set; }
        public string LocacaoZona { get; set; }
        public int? LocacaoRua { get; set; }
        public int? LocacaoEstante { get; set; }
        public string LocacaoPrateleira { get; set; }
        public int? LocacaoNumero { get; set; }
        public string CodigoInvertido { get; set; }
        public string ItemEdicao { get; set; }
    }
}
