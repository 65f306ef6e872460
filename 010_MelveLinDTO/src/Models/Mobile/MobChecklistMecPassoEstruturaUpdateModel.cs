using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Entidade que representa o model de atualização de Passo Estrutura do Checklist.
    /// </summary>
    public class MobChecklistMecPassoEstruturaUpdateModel
    {
        #region Atributos

        /// <summary>
        /// Novos dados de Passo Estrutura do Checklist.
        /// </summary>
        public MobChecklistMecPassoModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// Identificador do Passo Estrutura do Checklist.
        /// </summary>
        public MobChecklistMecPassoBaseModel IdentificadorRegistro { get; set; }

        #endregion Atributos
    }
}
