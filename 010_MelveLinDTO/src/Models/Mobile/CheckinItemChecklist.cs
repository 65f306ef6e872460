/*
 * Defines checklist items keyed by company, step and item, with validation and column-mapping
 * attributes. An update shape keeps the old key beside the new values, so a row can still be found
 * after its key changes. The update constructor takes the new values from one record and only the
 * key from the identifying record, and the wrapper pairs both for a request. A full variant adds
 * the step description and exposes the item description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Modelo para consultas de todas as chaves do procedimento.
    /// Usar com cautela.
    /// </summary>
    public class MobChecklistMecItemBaseModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// The range is 0 to 9, so a step is a single digit; 10 fails validation with the message
        /// shown.
        /// </summary>
        [Required, Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("PASSO")]
        public int Passo { get; set; }

        /// <summary>
        /// Up to four digits; 10000 falls outside the range and is rejected by validation.
        /// </summary>
        [Required, Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ITEM")]        
        public int Item { get; set; }
    }
    public class MobChecklistMecItemModel : MobChecklistMecItemBaseModel
    {
        [Required]
        [Column("ACAO")]
        public char Acao { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("ATIVO")]
        public char? Ativo { get; set; }
    }

    public class MobChecklistMecItemUpdateModel : MobChecklistMecItemModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalPasso { get; set; }
        public int OriginalItem { get; set; }

        /// <summary>
        /// Reads the key from registroOriginal and everything else from registroBase. A null
        /// argument throws NullReferenceException at its first use.
        /// </summary>
        public MobChecklistMecItemUpdateModel(MobChecklistMecItemModel registroBase, MobChecklistMecItemBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalPasso = registroOriginal.Passo;
            Passo = registroBase.Passo;

            OriginalItem = registroOriginal.Item;
            Item = registroBase.Item;

            Acao = registroBase.Acao;
            Descricao = registroBase.Descricao;
            Ativo = registroBase.Ativo;
        }
    }

    public class MobChecklistMecItemEstruturaUpdateModel
    {
        public MobChecklistMecItemModel NovosDadosRegistro { get; set; }
        public MobChecklistMecItemBaseModel IdentificadorRegistro { get; set; }
    }

    public class MobChecklistMecItemCompletoModel : MobChecklistMecItemModel
    {
        public string DescricaoPasso { get; set; }
        /// <summary>
        /// Usado para não alocar mais código do que o necessário
        /// </summary>
        public string DescricaoItem { get { return Descricao; } }
    }
}
