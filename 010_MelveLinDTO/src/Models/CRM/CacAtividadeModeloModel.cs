namespace MelveLin.DTO.Models.CRM
{
    /**
     * <summary>
     * Classe CacAtividadeModeloModel
     * </summary>
     */
    public class CacAtividadeModeloModel : CacAtividadeModel
    {
        #region Propriedades

        /**
         * <summary>
         * Propriedade que informa o valor de ModeloDescricao.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(20)
         * </remarks>
         */
        public string ModeloDescricao { get; set; }

        /**
         * <summary>
         * Propriedade que informa o valor de ListaAtributos.
         * </summary>
         * <remarks>
         * DataType(char)
         * len(2000)
         * </remarks>
         */
        public string ListaAtributos { get; set; }

        #endregion Propriedades
    }
}
