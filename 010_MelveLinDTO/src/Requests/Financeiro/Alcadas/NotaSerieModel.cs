/*
 * Pairs a Nota and a Serie, both held as strings.
 */
namespace MelveLin.DTO.Requests.Financeiro.Alcadas
{
    public class NotaSerieModel
    {
        public string Nota { get; set; }
        public string Serie { get; set; }
    }
}
