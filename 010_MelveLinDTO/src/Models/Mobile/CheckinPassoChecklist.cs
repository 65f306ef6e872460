/*
 * Defines checklist steps keyed by company and step, with validation and column attributes. An
 * update shape carries the old key alongside the new data. Its constructor takes the key from the
 * identifying record and all other fields from the new record.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    public class MobChecklistMecPassoBaseModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("PASSO")]
        public int Passo { get; set; }
    }
    public class MobChecklistMecPassoModel: MobChecklistMecPassoBaseModel
    {
        [Required]
        [MaxLength(50)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("ATIVO")]
        public char? Ativo { get; set; }
    }

    public class MobChecklistMecPassoUpdateModel : MobChecklistMecPassoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalPasso { get; set; }

        /// <summary>
        /// Example: an original key (1, 2) and a new record with company 1, step 3 give
        /// OriginalPasso 2 and Passo 3, so the row at step 2 can be rewritten as step 3.
        /// </summary>
        public MobChecklistMecPassoUpdateModel(MobChecklistMecPassoModel registroBase, MobChecklistMecPassoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalPasso = registroOriginal.Passo;
            Passo = registroBase.Passo;

            Descricao = registroBase.Descricao;
            Ativo = registroBase.Ativo;
        }
    }
}
