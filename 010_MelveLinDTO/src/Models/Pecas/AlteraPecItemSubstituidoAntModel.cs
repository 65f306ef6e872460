/*
 * Describes a change to a substituted-item record with attribute validation. It carries both the
 * current key values and the *Original ones beside them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class AlteraPecItemSubstituidoAntModel
    {
        /// Empresa
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// ItemEstoqueAnt has no length limit, but ItemEstoqueAntOriginal below is capped at 20
        /// characters, even though both map to the same column name.
        /// </summary>
        [Required]
        [Column("ITEM_ESTOQUE_ANT")]
        public string ItemEstoqueAnt { get; set; }

        /// <summary>
        /// On a non-nullable int, [Required] can never fail, because the value is never null. Range
        /// does the real check: 100000 fails with the 5-digit message, and 99999 passes.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// Situacao
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_ANT")]
        public string ItemEstoqueAntOriginal { get; set; }

        /// <summary>
        /// Stored as an int here, while ItemEstoqueAnt above is a string. Values above 9999999 fail
        /// validation.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoqueOriginal { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int EmpresaOriginal { get; set; }

        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        /// DtaAlteracao
        [Required]
        [Column("DTA_ALTERACAO")]
        public DateTime DtaAlteracao { get; set; }
    }
}
