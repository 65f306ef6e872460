/*
 * Bundles, for one update, a VwbMobChecklistCqOsItemModel with new values and the base model
 * locating the stored record.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobChecklistCqOsItemEstruturaUpdateModel
    {
        public VwbMobChecklistCqOsItemModel NovosDadosRegistro { get; set; }

        public VwbMobChecklistCqOsItemBaseModel IdentificadorRegistro { get; set; }
    }
}
