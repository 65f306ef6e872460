/*
 * Tags each client search filter with a column expression through SQLPaginacaoFiltro: name and
 * mobile on FC, plate on OFS.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ClientePesquisaAutoshopFiltroModel
    {
        [SQLPaginacaoFiltro("FC.NOME")]
        public string Nome { get; set; }

        [SQLPaginacaoFiltro("FC.CELULAR")]
        public string Celular { get; set; }

        [SQLPaginacaoFiltro("OFS.PLACA")]
        public string Placa{ get; set; }
    }
}
