/*
 * Adds the description to the entry-type key.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoEntradaModel : ScaTipoEntradaBaseModel
    {
        public string DescTipoEntrada { get; set; }
    }
}
