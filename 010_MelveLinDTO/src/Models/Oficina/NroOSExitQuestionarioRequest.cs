/*
 * Empresa and Revenda are plain ints that default to 0 when absent, while Cliente, NrOS and
 * FormaContato may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class NroOSExitQuestionarioRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Cliente { get; set; }
        public long? NrOS { get; set; }
        public int? FormaContato { get; set; }
        public string PerguntaClienteDiferenteOS { get; set; }
    }
}
