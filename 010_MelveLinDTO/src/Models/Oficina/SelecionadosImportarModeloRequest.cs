/*
 * Wraps a single Selecionados string and has no other fields.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelecionadosImportarModeloRequest
    {
        public string Selecionados { get; set; }
    }
}
