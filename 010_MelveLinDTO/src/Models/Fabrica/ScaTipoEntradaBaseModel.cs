/*
 * Holds the key of an entry type: its code as text.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoEntradaBaseModel
    {
        public string TipoEntrada { get; set; }
    }
}
