using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe FichaModel
    * </summary>
    */
    public class FichaModel
    {
        #region Propriedades
        /**
         * <summary>
         * Propriedade do tipo datetime que informa o valor de DTA_USUARIO_BLOQUEADO
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime DTA_USUARIO_BLOQUEADO { get; set; }

        #endregion Propriedades
    }
}
