/*
 * Filter and result types for paged group listings. Each filter property is tagged with
 * SQLPaginacaoFiltro and a column name, and the result subclass reuses those properties and adds a
 * combined key.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecGrupoPaginadoDadosAdicionais
    {
        public string Marca { get; set; }
    }

    public class PecGrupoPaginadoFiltro
    {
        [SQLPaginacaoFiltro("MARCA")]
        public string Marca { get; set; }

        [SQLPaginacaoFiltro("GRUPO")]
        public int Grupo { get; set; }

        [SQLPaginacaoFiltro("DES_GRUPO")]
        public string Descricao { get; set; }

    }

    public class PecGrupoPaginadoResultado : PecGrupoPaginadoFiltro
    {
        /// <summary>
        /// Joins Marca and Grupo with a dot: Marca "AB" and Grupo 12 give "AB.12", and a null Marca
        /// gives ".12".
        /// </summary>
        public string Chave => $"{Marca}.{Grupo}";
    }
}
