using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.CRM
{
    /**
    * <summary>
    * Classe ToyBloqueioAgendaModel
    * </summary>
    */
    public class ToyBloqueioAgendaModel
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
         * len(6)
         * </remarks>
         */
        public int Revenda { get; set; }

        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de BloqueiaAgenda.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(1)
         * </remarks>
         */
        public string BloqueiaAgenda { get; set; }

        /**
         * <summary>
         * Propriedade do tipo datetime que informa o valor de DtaBloqueioAgenda.
         * </summary>
         * <remarks>
         * DataType(date)
         * </remarks>
         */
        public DateTime? DtaBloqueioAgenda { get; set; }

        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de UsuarioBloqueioAgenda.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int? UsuarioBloqueioAgenda { get; set; }

        #endregion Propriedades
    }
}
