/*
 * Defines the filter fields for a paged parts search, pairing each filterable column with a
 * constant identifier and a readable label. Each filter property is tagged with SQLPaginacaoFiltro
 * and the identifier constant of its column, which links the typed value to the column named
 * there. FiltroSelPecaPaiOrdenacaoModel is a separate code and description pair.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiAutoShopModelFiltroModel
    {
        /// <summary>
        /// Each _ID constant is a column expression under the A alias, and its _DESC partner is the
        /// matching label in Portuguese.
        /// </summary>
        public const string ITEM_ESTOQUE_PUB_ID = "A.ItemEstoquePublico";
        public const string ITEM_ESTOQUE_PUB_DESC = "Código";

        public const string COD_EAN_GTIN_ID = "A.CodigoEanGtin";
        public const string COD_EAN_GTIN_DESC = "Código EAN";


        public const string DES_ITEM_ESTOQUE_ID = "A.DescricaoItemEstoque";
        public const string DES_ITEM_ESTOQUE_DESC = "Descrição";

        public const string UTILIZACAO_ITEM_ID = "A.UtilizacaoItem";
        public const string UTILIZACAO_ITEM_DESC = "Utilização";
  
        public const string MARCA_ID = "A.NomeMarca";
        public const string MARCA_DESC = "Marca";

        public const string PRECO_ID = "A.Preco";
        public const string PRECO_DESC = "Preço";

        [SQLPaginacaoFiltro(ITEM_ESTOQUE_PUB_ID)]
        public string ItemEstoquePublico { get; set; }

        [SQLPaginacaoFiltro(COD_EAN_GTIN_ID)]
        public string CodigoEanGtin { get; set; }

        [SQLPaginacaoFiltro(DES_ITEM_ESTOQUE_ID)]
        public string DescricaoItemEstoque { get; set; }

        /// <summary>
        /// Only UtilizacaoItem has a length cap, of 400 characters through MaxLength.
        /// </summary>
        [MaxLength(400)]
        [SQLPaginacaoFiltro(UTILIZACAO_ITEM_ID)]
        public string UtilizacaoItem { get; set; }

        [SQLPaginacaoFiltro(MARCA_ID)]
        public string Marcas { get; set; }
    }

    /// <summary>
    /// Pairs an ordering code with its description.
    /// </summary>
    public class FiltroSelPecaPaiOrdenacaoModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
