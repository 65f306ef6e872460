/*
 * Copies a service type row's new values from registroBase and the three parts of its stored key
 * (company, branch and service type) from registroOriginal, so one update can move the row to a
 * new key.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaOfiTipoServicoUpdateModel : ScaOfiTipoServicoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalTipoServico { get; set; }

        public ScaOfiTipoServicoUpdateModel(ScaOfiTipoServicoModel registroBase, ScaOfiTipoServicoBaseModel registroOriginal)
        {
            // When both arguments are the same object, each Original field equals its new value
            // and the key is left unchanged.
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalTipoServico = registroOriginal.TipoServico;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            TipoServico = registroBase.TipoServico;
            // These three fields are values only and have no Original counterpart.
            GoodWill = registroBase.GoodWill;
            CodTipoGarantia = registroBase.CodTipoGarantia;
            IdTipoGarantia = registroBase.IdTipoGarantia;
        }
    }
}
