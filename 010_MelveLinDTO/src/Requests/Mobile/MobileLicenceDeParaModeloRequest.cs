using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Mobile
{
    /// <summary>
    /// The DMS models with the maker's vehicle type chosen for each (IdMontadora, the
    /// MOB_TIPO_VEICULO row; null clears it), in the form ObterDeParaModelo sends them.
    /// </summary>
    public class MobileLicenceDeParaModeloRequest
    {
        public List<MelveLin.DTO.Models.Veiculo.VeiModeloTipoVeiculoModel> ModelosDMS { get; set; } = new List<MelveLin.DTO.Models.Veiculo.VeiModeloTipoVeiculoModel>();
    }
}
