using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaDadosGarantiaProdFatorUpdateModel : ScaDadosGarantiaProdFatorModel
    {
        public long OriginalIdGarantiaProdFator { get; set; }

        public ScaDadosGarantiaProdFatorUpdateModel(ScaDadosGarantiaProdFatorBaseModel registroOriginal, ScaDadosGarantiaProdFatorModel registroBase)
        {
            OriginalIdGarantiaProdFator = registroOriginal.IdGarantiaProdFator;
            IdGarantiaProdFator = registroBase.IdGarantiaProdFator;
            IdGarantia = registroBase.IdGarantia;
            PercentualPeca = registroBase.PercentualPeca;
            PercentualServico = registroBase.PercentualServico;
            ValorTotalPeca = registroBase.ValorTotalPeca;
            ValorTotalServico = registroBase.ValorTotalServico;
        }
    }
}
