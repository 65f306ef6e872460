/*
 * Four string fields without JsonProperty, serialized under their C# names; the two dates stay
 * unparsed text.
 */
namespace MelveLin.DTO.Responses.EFDReinf
{
    public class FatEfdReinfConsultaNatRendResponse
    {
        public string? Codigo { get; set; }
        public string? Descricao { get; set; }
        public string? DataInicio { get; set; }
        public string? DataFim { get; set; }
    }
}
