namespace MelveLin.DTO.Models.Fabrica
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaTipoEntradaUpdateModel : ScaTipoEntradaModel
    {
        public string OriginalTipoEntrada { get; set; }

        public ScaTipoEntradaUpdateModel(ScaTipoEntradaModel registroBase, ScaTipoEntradaBaseModel registroOriginal)
        {
            OriginalTipoEntrada = registroOriginal.TipoEntrada;
            TipoEntrada = registroBase.TipoEntrada;
            DescTipoEntrada = registroBase.DescTipoEntrada;
        }
    }
}
