/*
 * Wraps a POS activate/deactivate response with a success flag and message; the constructor
 * creates data, so a new instance never starts with data null.
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class AtivarDesativarPDVResult
    {
        public AtivarDesativarPDVResult()
        {
            this.data = new AtivarDesativarPDVDataModel();
        }
        
        public bool success { get; set; }
        public string message { get; set; }
        public AtivarDesativarPDVDataModel data { get; set; }
    }
}
