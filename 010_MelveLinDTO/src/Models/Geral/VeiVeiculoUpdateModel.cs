using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Update payload of a VEI_VEICULO row whose key may change: the new values of the vehicle
    /// plus the Original* keys that locate the stored row.
    /// </summary>
    public class VeiVeiculoUpdateModel : VeiVeiculoModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalVeiculo { get; set; }

        public VeiVeiculoUpdateModel(VeiVeiculoModel registroBase, VeiVeiculoBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalVeiculo = registroOriginal.Veiculo;

            // Every value of the vehicle model is carried over, so the update writes what the
            // caller sent.
            foreach (var propriedade in typeof(VeiVeiculoModel).GetProperties())
            {
                if (propriedade.CanRead && propriedade.CanWrite && propriedade.GetIndexParameters().Length == 0)
                {
                    propriedade.SetValue(this, propriedade.GetValue(registroBase));
                }
            }
        }
    }
}
