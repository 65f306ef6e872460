/*
 * Shared shapes for paged queries and tax values. A generic request carries a typed filter, a
 * search-all text, a page number and size, a sort column and direction, and extra data of type K.
 * A filter descriptor holds a field, value, type and SQL operator, and a generic page result
 * carries counts and page numbers around the page's rows. Two ICMS models carry retained-tax and
 * FCP amounts as doubles with char flags.
 */
namespace MelveLin.Utils.Model
{
    public class SQLPaginacaoRequest<T, K> where T : class
    {
        public T Filtro { get; set; }
        public string FiltrarTodos { get; set; }
        public int Pagina { get; set; }
        public int ItensPorPagina { get; set; }
        public SQLPaginacaoRequestOrdenar Ordenar { get; set; }
        public K DadosAdicionais { get; set; }
    }

    public class SQLPaginacaoRequestFiltrar
    {
        public string CampoFiltro { get; set; }
        public string Valor { get; set; }
        public string CampoRef { get; set; }
        public string TipoDado { get; set; }
        public string OperadorSql { get; set; }
    }

    public class SQLPaginacaoRequestOrdenar
    {
        public string Coluna { get; set; }
        public string Ordem { get; set; }
    }

    public class SQLPaginacaoResultado<T> where T : class
    {

        public int TotalRegistros { get; set; }
        public int TotalPaginas { get; set; }
        public int TotalRegistrosPaginaAtual { get; set; }
        public int PrimeiraPagina { get; set; }
        /// <summary>
        /// Computed rather than stored: it reads TotalPaginas, so setting TotalPaginas also sets
        /// the last page.
        /// </summary>
        public int UltimaPagina { get { return TotalPaginas; } } 
        public int BrirazoPagina { get; set; }
        public int PaginaAtual { get; set; }
        public int? PaginaAnterior { get; set; }
        public System.Collections.Generic.List<T> Registros { get; set; }
    }

    public class ValoresIcmsRetidoModel
    {
        public double BaseFIcmsRetido { get; set; }
        public double ValorIcmsRetido { get; set; }
        public double ValorIcmsOperacaoPropria { get; set; }
        public double ValorFCP { get; set; }
    }

    public class ValoresIcmsRetidoOficinaModel
    {
        public double BaseIcmsRetido { get; set; }
        public char SomaIcmsRetido { get; set; }
        public char CalcIcmsRetidoSemSomarNf { get; set; }
        public double ValFcp { get; set; }
        public double PctFcp { get; set; }
        public double BaseFcpSt { get; set; }
        public double AliqFcpSt { get; set; }
        public double VlrFcpSt { get; set; }
        public double ValorIcmsRetido { get; set; }
    }

}
