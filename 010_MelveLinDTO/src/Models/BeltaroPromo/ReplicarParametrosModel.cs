/*
 * Adds EmpresasSelecionadas to the parameter set as a single string rather than a list.
 */
namespace MelveLin.DTO.Models.BeltaroPromo
{
    public class ReplicarParametrosModel : GerParametroBeltaroPromoModel
    {
        public string EmpresasSelecionadas { get; set; }
    }
}
