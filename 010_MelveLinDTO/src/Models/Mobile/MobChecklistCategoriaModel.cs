/*
 * Defines checklist categories keyed by company and category, with a required description of up to
 * 50 characters and a required active flag. An update shape keeps the original key beside the new
 * values, and its constructor takes the key from the identifying record and everything else from
 * the new record. The wrapper carries both parts of an update request.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    public class MobChecklistCategoriaBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Unlike step and item, no Range limits this key, so any int passes validation.
        /// </summary>
        [Required]
        [Column("CATEGORIA")]
        public int Categoria { get; set; }
    }

    public class MobChecklistCategoriaModel : MobChecklistCategoriaBaseModel
    {
        [Required]
        [MaxLength(50)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }
    }

    public class MobChecklistCategoriaUpdateModel : MobChecklistCategoriaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalCategoria { get; set; }

        /// <summary>
        /// Example: an original key (5, 1) and a new record with company 5, category 2 give
        /// OriginalCategoria 1 and Categoria 2, letting category 1 be renumbered to 2.
        /// </summary>
        public MobChecklistCategoriaUpdateModel(MobChecklistCategoriaModel registroBase, MobChecklistCategoriaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalCategoria = registroOriginal.Categoria;
            Categoria = registroBase.Categoria;

            Descricao = registroBase.Descricao;
            Ativo = registroBase.Ativo;
        }
    }

    public class MobChecklistCategoriaEstruturaUpdateModel
    {
        public MobChecklistCategoriaModel NovosDadosRegistro { get; set; }
        public MobChecklistCategoriaBaseModel IdentificadorRegistro { get; set; }
    }
}
