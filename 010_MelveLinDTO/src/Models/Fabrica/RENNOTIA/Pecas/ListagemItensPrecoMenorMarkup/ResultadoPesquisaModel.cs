/*
 * Holds a raw search row for the below-markup listing. It has the item's dates, costs, prices and
 * identifiers, plus QtdContabil and the internal integer ItemEstoque. Unlike the response row, it
 * has none of the markup or ICMS fields.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup
{
    public class ResultadoPesquisaModel
    {
        public DateTime? DtaUltimaVenda { get; set; }
        public decimal? CustoMedio { get; set; }
        public decimal? CustoContabil { get; set; }
        public decimal? PrecoReposicao { get; set; }
        public double? PrecoPublicoAtual { get; set; }
        public double? QtdContabil { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public string Categoria { get; set; }
        public string DivcodRennotia { get; set; }
        public DateTime? DtaUltimaCompra { get; set; }
        public DateTime? DtaProcessamento { get; set; }
        public string NomeUsuario { get; set; }
        /// <summary>
        /// ItemEstoque is a non-nullable int, so a row built without it reads as 0.
        /// </summary>
        public int ItemEstoque { get; set; }
    }
}
