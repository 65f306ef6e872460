/*
 * Category records validated by annotations: the base model keys a category by numeric Id and a
 * Marca of up to four characters, and the full model adds a description, an Ativo flag and an
 * optional image.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobCategoriaBaseModel
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID")]
        public int Id { get; set; }

        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }
    }

    public class VwbMobCategoriaModel : VwbMobCategoriaBaseModel
    {
        [Required]
        [MaxLength(100)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }

        /// <summary>
        /// ImagemCat has no length limit in these annotations.
        /// </summary>
        [Column("IMAGEM_CAT")]
        public string? ImagemCat { get; set; }
    }
}
