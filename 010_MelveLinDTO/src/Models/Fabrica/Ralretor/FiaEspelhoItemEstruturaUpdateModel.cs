/*
 * Pairs the new FiaEspelhoItemModel values with the FiaEspelhoItemBaseModel that identifies the
 * record being replaced.
 */
namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class FiaEspelhoItemEstruturaUpdateModel
    {
        public FiaEspelhoItemModel NovosDadosRegistro { get; set; }
        public FiaEspelhoItemBaseModel IdentificadorRegistro { get; set; }
    }
}
