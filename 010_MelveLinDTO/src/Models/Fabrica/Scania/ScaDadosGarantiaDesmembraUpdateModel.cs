using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaDadosGarantiaDesmembraUpdateModel : ScaDadosGarantiaDesmembraModel
    {
        public long OriginalIdGarantiaDesmembra { get; set; }

        public ScaDadosGarantiaDesmembraUpdateModel(ScaDadosGarantiaDesmembraModel registroBase, ScaDadosGarantiaDesmembraBaseModel registroOriginal)
        {
            OriginalIdGarantiaDesmembra = registroOriginal.IdGarantiaDesmembra;
            IdGarantiaDesmembra = registroBase.IdGarantiaDesmembra;
            IdGarantia = registroBase.IdGarantia;
            Sequencia = registroBase.Sequencia;
            Item = registroBase.Item;
            QtdDesmembra = registroBase.QtdDesmembra;
            NroRrNova = registroBase.NroRrNova;
            Tipo = registroBase.Tipo;
        }
    }
}
