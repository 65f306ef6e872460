/*
 * Carries ActualStartTime, ActualEndTime and Description, with both times kept as strings.
 */
namespace MelveLin.DTO.Requests.Fabrica.Ixrano
{
    public class ScaSolicitacaoAlteraRequest
    {
        public string ActualEndTime { get; set; }
        public string ActualStartTime { get; set; }
        public string Description { get; set; }
    }
}
