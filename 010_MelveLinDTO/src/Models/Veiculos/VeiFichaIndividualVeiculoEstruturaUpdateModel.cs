/*
 * Wraps the new values of a VeiFichaIndividualVeiculo record together with the key of the record
 * to replace, in the two types that VeiFichaIndividualVeiculoUpdateModel's constructor takes.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiFichaIndividualVeiculoEstruturaUpdateModel
    {
        public VeiFichaIndividualVeiculoModel NovosDadosRegistro { get; set; }
        public VeiFichaIndividualVeiculoBaseModel IdentificadorRegistro { get; set; }
    }
}
