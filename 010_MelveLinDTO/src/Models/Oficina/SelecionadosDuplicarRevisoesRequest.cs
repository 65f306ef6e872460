/*
 * Adds the Selecionados text to every field it inherits from OfiCicloModeloModel.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelecionadosDuplicarRevisoesRequest : OfiCicloModeloModel
    {
        public string Selecionados { get; set; }
    }
}
