using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe SelRegistroCacCampanhaModel Select.
     * </summary>
     */
    public class SelRegistroCacCampanhaModel
    {
        #region Propriedades

        /// <summary>
        /// Required cannot reject a missing int; the range limits the company code to six digits.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Empresa.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * primary key (parte-1)
         * required
         * </remarks>
         */
        public int Empresa { get; set; }

        /// <summary>
        /// Free-form selection string with no validation or length limit.
        /// </summary>
        public string Selecionados { get; set; }

        #endregion
    }
}
