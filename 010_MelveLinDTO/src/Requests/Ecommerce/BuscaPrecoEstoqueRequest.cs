/*
 * Declares a paging request and a filter object keyed by e-commerce integration. The filter ties
 * each property to a qualified column through SQLPaginacaoFiltro, with PII and PIR as aliases. The
 * request carries paging and lookup values without tags, and the two classes share only
 * IdEcommerce and Empresa.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Ecommerce
{
    public class BuscaPrecoEstoqueFiltro
    {

        [SQLPaginacaoFiltro("PII.INTEGRACAO")]
        public int IdEcommerce { get; set; }

        [SQLPaginacaoFiltro("PIR.EMPRESA")]
        public int Empresa { get; set; }

        [SQLPaginacaoFiltro("PIR.REVENDA")]
        public int Revenda { get; set; }

    }

    public class BuscaPrecoEstoqueRequest
    {

        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int Empresa { get; set; }
        public string Cnpj { get; set; }
        public int IntegrationType { get; set; }

        /// <summary>
        /// The e-commerce integration (PEC_ITENS_INTEGRADOS.INTEGRACAO) whose items are listed; bound as :IdEcommerce.
        /// </summary>
        public int IdEcommerce { get; set; }

    }
}
