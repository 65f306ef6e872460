/*
 * Full material record: it extends the MATERIAL key with the stock item, grouping, dates, status
 * chars and purchase settings. The first block of properties maps to named columns through Column
 * attributes. GmaMateriaisConsumoEmpUpdateModel copies every property of this class one by one, so
 * the two classes must be changed together.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaMateriaisConsumoEmpModel : GmaMateriaisConsumoEmpBaseModel
    {

        [Column("EMPRESA_ITEM")]
        public int EmpresaItem { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("GRUPO")]
        public int Grupo { get; set; }

        [Column("SUB_GRUPO")]
        public int SubGrupo { get; set; }

        [Column("CATEGORIA")]
        public int Categoria { get; set; }

        [Column("DTA_CADASTRO")]
        public DateTime DtaCadastro { get; set; }

        /// <summary>
        /// Situacao and TipoCadastro are char values that default to '\0' when unset.
        /// </summary>
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("TIPO_CADASTRO")]
        public char TipoCadastro { get; set; }

        [Column("APRESENTACAO_SOLICITACAO")]
        public string ApresentacaoSolicitacao { get; set; }

        [Column("APRESENTACAO_COMPRA")]
        public string ApresentacaoCompra { get; set; }
        /// <summary>
        /// These properties carry no Column attribute. Any property added to this class must also
        /// be copied in the GmaMateriaisConsumoEmpUpdateModel constructor, or it reaches the update
        /// with its default value.
        /// </summary>
        public string AprovacaoGrupo { get; set; }
        public string Classe { get; set; }
        /// <summary>
        /// ConsumoMedio is text while CustoMedio and ValorUltimaCompra are decimals, so only the
        /// latter two can be used in arithmetic without parsing.
        /// </summary>
        public string ConsumoMedio { get; set; }
        public string ControlaAprovacao { get; set; }
        public string ControlaEstoque { get; set; }
        public decimal CustoMedio { get; set; }
        public DateTime DtaAlteracao { get; set; }
        public int Fornecedor { get; set; }
        public string Obrigatoriedade { get; set; }
        public string PosicaoFiscal { get; set; }
        public string PrazoEntrega { get; set; }
        public string TipoServico { get; set; }
        public string UnidadeMedida { get; set; }
        public string Utilizacao { get; set; }
        public decimal ValorUltimaCompra { get; set; }
    }
}
