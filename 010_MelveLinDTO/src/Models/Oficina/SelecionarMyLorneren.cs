/*
 * Value/description pair for a selection list; Value is nullable, so an empty choice can be
 * represented.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelecionarMyLorneren
    {
        public int? Value { get; set; }
        public string Desc { get; set; }
    }
}
