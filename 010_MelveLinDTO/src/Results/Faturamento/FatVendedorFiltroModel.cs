/*
 * Binds paged salesperson filters to FV-prefixed SQL columns; Vendedor and Usuario are nullable
 * ints, so each can hold no value.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Results.Faturamento
{
    public class FatVendedorFiltroModel
    {
        [SQLPaginacaoFiltro(coluna: "FV.VENDEDOR")]
        public int? Vendedor { get; set; }

        [SQLPaginacaoFiltro(coluna: "FV.NOME")]
        public string Nome { get; set; }

        [SQLPaginacaoFiltro(coluna: "FV.USUARIO")]
        public int? Usuario { get; set; }
    }
}
