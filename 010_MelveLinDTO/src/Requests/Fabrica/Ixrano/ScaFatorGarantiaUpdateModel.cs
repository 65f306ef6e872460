using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Ixrano
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaFatorGarantiaUpdateModel : ScaFatorGarantiaModel
    {
        public int OriginalCodFatorGarantia { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        public ScaFatorGarantiaUpdateModel(ScaFatorGarantiaModel registroBase, ScaFatorGarantiaBaseModel registroOriginal)
        {
            OriginalCodFatorGarantia = registroOriginal.CodFatorGarantia;
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            CodFatorGarantia = registroBase.CodFatorGarantia;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            FatorGarantia = registroBase.FatorGarantia;
            TipoServico = registroBase.TipoServico;
        }
    }
}
