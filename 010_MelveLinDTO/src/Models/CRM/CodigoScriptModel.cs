using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe CodigoScriptModel
     * </summary>
     */
    public class CodigoScriptModel
    {
        /// <summary>
        /// Required cannot fail on a non-nullable int, so an omitted code arrives as 0, which the
        /// range allows.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Número máximo de Empresa deve estar entre 0 e 9999.")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Codigo.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(4)
         * required
         * </remarks>
         */
        public int Codigo { get; set; }
    }
}
