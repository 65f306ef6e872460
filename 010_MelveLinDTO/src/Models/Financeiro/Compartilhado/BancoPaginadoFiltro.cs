/*
 * Filter fields for a paged bank search; each property carries an SQLPaginacaoFiltro tag naming
 * its FB-qualified column.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class BancoPaginadoFiltro
    {
        [SQLPaginacaoFiltro("FB.BANCO")]
        public int? Banco { get; set; }

        [SQLPaginacaoFiltro("FB.NRO_BANCO")]
        public int? NroBanco { get; set; }

        [SQLPaginacaoFiltro("FB.DES_BANCO")]
        public string DesBanco { get; set; }
    }
}
