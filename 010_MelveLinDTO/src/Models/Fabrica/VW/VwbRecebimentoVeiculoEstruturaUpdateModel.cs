/*
 * Pairs new vehicle receipt values with the Empresa, Revenda and Chassi key.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecebimentoVeiculoEstruturaUpdateModel
    {
        public VwbRecebimentoVeiculoModel NovosDadosRegistro { get; set; }
        public VwbRecebimentoVeiculoBaseModel IdentificadorRegistro { get; set; }
    }
}
