using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaDadosGarantiaReclamacao2UpdateModel : ScaDadosGarantiaReclamacao2IdModel
    {
        public long OriginalIdGarantiaReclama2 { get; set; }

        public ScaDadosGarantiaReclamacao2UpdateModel(ScaDadosGarantiaReclamacao2IdModel registroBase, ScaDadosGarantiaReclamacao2BaseModel registroOriginal)
        {
            OriginalIdGarantiaReclama2 = registroOriginal.IdGarantiaReclama2;
            IdGrupoDefeito = registroBase.IdGrupoDefeito;
            IdFalha = registroBase.IdFalha;
            IdGarantiaReclama2 = registroBase.IdGarantiaReclama2;
        }
    }
}
