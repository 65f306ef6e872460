/*
 * Models the items of a quotation in the same layers as the supplier models. A key holds company,
 * dealer, quotation and stock item; a record adds quantity, description and edit text; a list view
 * adds ItemPublico; and an update form holds the original and new keys. The update form is built
 * from the pair held in PecCotacaoItemEstruturaUpdateModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas.Cotacao
{
    public class PecCotacaoItemBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("COTACAO")]
        public int Cotacao { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }

    public class PecCotacaoItemModel : PecCotacaoItemBaseModel
    {
        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [Column("ITEM_EDICAO")]
        public string ItemEdicao { get; set; }
    }

    public class PecCotacaoItemListaModel : PecCotacaoItemModel
    {
        [Column("ITEM_PUBLICO")]
        public int? ItemPublico { get; set; }
    }

    public class PecCotacaoItemUpdateModel : PecCotacaoItemModel
    {
        #region Campos Originais
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalCotacao { get; set; }
        public int OriginalItemEstoque { get; set; }
        #endregion

        /// <summary>
        /// Puts the stored key in the Original fields and the new one in the normal fields: when
        /// item 100 is replaced by 200, OriginalItemEstoque is 100 and ItemEstoque is 200.
        /// DesItemEstoque and ItemEdicao are not copied and remain null.
        /// </summary>
        public PecCotacaoItemUpdateModel(PecCotacaoItemModel registroBase, PecCotacaoItemBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalCotacao = registroOriginal.Cotacao;
            Cotacao = registroBase.Cotacao;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;
            Quantidade = registroBase.Quantidade;
        }
    }

    public class PecCotacaoItemEstruturaUpdateModel
    {
        public PecCotacaoItemModel NovosDadosRegistro { get; set; }
        public PecCotacaoItemBaseModel IdentificadorRegistro { get; set; }
    }
}
