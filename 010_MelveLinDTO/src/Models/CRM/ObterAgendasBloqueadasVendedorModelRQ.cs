using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe Request de ObterAgendasBloqueadasVendedorModelRQ
    * </summary>
    */
    public class ObterAgendasBloqueadasVendedorModelRQ
    {
        #region Propriedades

        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Empresa.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int Empresa { get; set; }

        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Revenda.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(2)
         * </remarks>
         */
        public int Revenda { get; set; }


        #endregion Propriedades
    }
}
