/*
 * Defines a three-level hierarchy for substituted items. The base holds the key (Empresa,
 * ItemEstoque, DtaAlteracao), the full model adds the data fields, and the update model adds the
 * old key beside the new one.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemSubstituidoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// DtaAlteracao belongs to the key, so two records for the same item differ only by this
        /// date.
        /// </summary>
        [Required]
        [Column("DTA_ALTERACAO")]
        public DateTime DtaAlteracao { get; set; }
    }
    public class PecItemSubstituidoModel : PecItemSubstituidoBaseModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// Unlike ItemEstoque, this is a string capped at 20 characters.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_ANT")]
        public string ItemEstoqueAnt { get; set; }

        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
    }
    /// <summary>
    /// There is no parameterless constructor, so instances come only from a new-data record plus an
    /// original key.
    /// </summary>
    public class PecItemSubstituidoUpdateModel : PecItemSubstituidoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalItemEstoque { get; set; }
        public DateTime OriginalDtaAlteracao { get; set; }

        /// <summary>
        /// registroOriginal is read first, so a null argument fails immediately. Only the three key
        /// parts come from registroOriginal. Each is stored in an Original* property next to its
        /// new value, which lets an update change the key itself, including the date.
        /// </summary>
        public PecItemSubstituidoUpdateModel(PecItemSubstituidoModel registroBase, PecItemSubstituidoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;
            OriginalDtaAlteracao = registroOriginal.DtaAlteracao;
            DtaAlteracao = registroBase.DtaAlteracao;
            // The non-key fields are copied from registroBase, with no validation run.
            Usuario = registroBase.Usuario;
            Situacao = registroBase.Situacao;
            ItemEstoqueAnt = registroBase.ItemEstoqueAnt;
            ItemEstoquePub = registroBase.ItemEstoquePub;
        }
    }
}
