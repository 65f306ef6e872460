using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;
using MelveLin.ExceptionManager;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Propriedades da Chave do Componente de busca CacCampanhaSelRegistro
    /// </summary>
    public class CacCampanhaChaveValorModel
    {
        #region Propriedades

        /// <summary>
        /// Campaign codes are limited to ten digits; this needs a long because the upper bound
        /// exceeds int.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        /**
         * <summary>
         * Propriedade do tipo long que informa o valor de Campanha.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(10)
         * required
         * </remarks>
         */
        public long Campanha { get; set; }

        /// <summary>
        /// Required rejects null or empty descriptions; at most 40 characters.
        /// </summary>
        [Required]
        [MaxLength(40)]
        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de DesCampanha.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(40)
         * required
         * </remarks>
         */
        public string DesCampanha { get; set; }

        #endregion
    }
}
