/*
 * A rectangle given by X, Y, height and width, all stored as strings.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class RegiaoResponse
    {
        public string X { get; set; }
        public string Y { get; set; }
        public string Altura { get; set; }
        public string Largura { get; set; }
    }
}
