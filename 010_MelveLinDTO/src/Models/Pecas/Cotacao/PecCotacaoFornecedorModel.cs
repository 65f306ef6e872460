/*
 * Models a supplier's quote within a quotation in layers. A key class holds company, dealer,
 * quotation and supplier; a full record adds condition, date, validity and total; a list view adds
 * names; and an update form keeps the old and new keys side by side. Column attributes tie each
 * property to a database column name. The update form is built from a full record with the new
 * values and a key record that names the row as stored, and
 * PecCotacaoFornecedorEstruturaUpdateModel carries that pair together. FornecedoresOrdemCompra is
 * a separate supplier summary.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas.Cotacao
{
    public class PecCotacaoFornecedorBaseModel
    {
        /// <summary>
        /// [Required] on these ints never fails, since 0 is not null.
        /// </summary>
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
        [Column("FORNECEDOR")]
        public int Fornecedor { get; set; }
    }

    public class PecCotacaoFornecedorModel : PecCotacaoFornecedorBaseModel
    {
        [Column("CONDICAO")]
        public int? Condicao { get; set; }

        [Required]
        [Column("DTA_COTACAO")]
        public DateTime DtaCotacao { get; set; }

        [Required]
        [Column("VALIDADE")]
        public int Validade { get; set; }

        [Required]
        [Column("VAL_TOTAL")]
        public decimal ValTotal { get; set; }
    }

    public class PecCotacaoFornecedorListaModel : PecCotacaoFornecedorModel
    {
        [Column("NOME")]
        public string Nome { get; set; }

        [Column("DES_CONDICAO")]
        public string DesCondicao { get; set; }
    }

    public class PecCotacaoFornecedorUpdateModel : PecCotacaoFornecedorModel
    {
        #region Campos Originais

        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalCotacao { get; set; }
        public int OriginalFornecedor { get; set; }

        #endregion

        /// <summary>
        /// Copies each key twice, the stored one into the Original fields and the new one into the
        /// normal fields, so a key can change: moving supplier 5 to 7 gives OriginalFornecedor 5
        /// and Fornecedor 7. A null argument throws NullReferenceException, and there is no
        /// parameterless constructor.
        /// </summary>
        public PecCotacaoFornecedorUpdateModel(PecCotacaoFornecedorModel registroBase, PecCotacaoFornecedorBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalCotacao = registroOriginal.Cotacao;
            Cotacao = registroBase.Cotacao;
            OriginalFornecedor = registroOriginal.Fornecedor;
            Fornecedor = registroBase.Fornecedor;
            Condicao = registroBase.Condicao;
            DtaCotacao = registroBase.DtaCotacao;
            Validade = registroBase.Validade;
            ValTotal = registroBase.ValTotal;
        }
    }

    public class PecCotacaoFornecedorEstruturaUpdateModel
    {
        public PecCotacaoFornecedorModel NovosDadosRegistro { get; set; }
        public PecCotacaoFornecedorBaseModel IdentificadorRegistro { get; set; }
    }

    public class FornecedoresOrdemCompra
    {
        public int Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public string Fantasia { get; set; }
        public char Fisjur { get; set; }
        public string Documento { get; set; }
    }

}
