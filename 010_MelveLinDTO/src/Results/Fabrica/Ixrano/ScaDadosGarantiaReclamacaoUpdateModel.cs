using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaDadosGarantiaReclamacaoUpdateModel : ScaDadosGarantiaReclamacaoIdModel
    {
        public long OriginalIdGarantiaReclama { get; set; }

        public ScaDadosGarantiaReclamacaoUpdateModel(ScaDadosGarantiaReclamacaoIdModel registroBase, ScaDadosGarantiaReclamacaoBaseModel registroOriginal)
        {
            OriginalIdGarantiaReclama = registroOriginal.IdGarantiaReclama;
            Dealerfras = registroBase.Dealerfras;
            IdTipoCampanha = registroBase.IdTipoCampanha;
            IdNaturezaGarantia = registroBase.IdNaturezaGarantia;
            IdGarantiaReclama = registroBase.IdGarantiaReclama;
        }
    }
}
