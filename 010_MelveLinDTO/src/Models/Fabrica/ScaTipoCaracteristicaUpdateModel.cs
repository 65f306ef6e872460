namespace MelveLin.DTO.Models.Fabrica
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaTipoCaracteristicaUpdateModel : ScaTipoCaracteristicaModel
    {
        public int OriginalCodCaracteristica { get; set; }

        public ScaTipoCaracteristicaUpdateModel(ScaTipoCaracteristicaModel registroBase, ScaTipoCaracteristicaBaseModel registroOriginal)
        {
            OriginalCodCaracteristica = registroOriginal.CodCaracteristica;
            CodCaracteristica = registroBase.CodCaracteristica;
            DescCaracteristica = registroBase.DescCaracteristica;
        }
    }
}
