using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Holds only the scheduled and completed contact dates; both nullable, so either may be
    /// absent.
    /// </summary>
    public class CacAtividadeDtaModel
    {
        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de DtaContatoAgendado
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime? DtaContatoAgendado { get; set; }

        /**
         * <summary>
         * Propriedade do tipo DateTime que informa o valor de DtaContatoRealizado
         * </summary>
         * <remarks>
         * DataType(datetime)
         * </remarks>
         */
        public DateTime? DtaContatoRealizado { get; set; }
    }
}
