using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe Request de DesbloqueioAgendaVendedorModelRQ
    * </summary>
    */
    public class DesbloqueioAgendaVendedorModelRQ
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

        /**
         * <summary>
         * Propriedade do tipo long que informa o valor de Ficha.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(12)
         * </remarks>
         */
        public long Ficha { get; set; }

        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de Usuario.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int Usuario { get; set; }

        /**
         * <summary>
         * Propriedade do tipo long que informa o valor de Contato.
         * </summary>
         * <remarks>
         * DataType(long)
         * len(12)
         * </remarks>
         */
        public long Contato { get; set; }

        #endregion Propriedades
    }
}
