namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe CacAtividadeTemperaturaModel
     * </summary>
     */
    public class CacAtividadeTemperaturaModel : CacAtividadeModel
    {
        #region Propriedades

        /**
         * <summary>
         * Propriedade que informa o valor de Temperatura.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(20)
         * </remarks>
         */
        public string Temperatura { get; set; }
        #endregion Propriedades
    }
}
