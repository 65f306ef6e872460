using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Enums.Fabrica.Scania
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaDadosGarantiaUpdateModel : ScaDadosGarantiaIdModel
    {
        public long OriginalIdGarantia { get; set; }

        public ScaDadosGarantiaUpdateModel(ScaDadosGarantiaIdModel registroBase, ScaDadosGarantiaBaseModel registroOriginal)
        {
            OriginalIdGarantia = registroOriginal.IdGarantia;
            IdGarantia = registroBase.IdGarantia;
            NroRr = registroBase.NroRr;
            IdManutencao = registroBase.IdManutencao;
            IdTipoGarantia = registroBase.IdTipoGarantia;
        }
    }
}
