/*
 * Pairs a number, Nro, with its Solicitacao text.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ReclamacoesGWMModel
    {
        public int Nro { get; set; }
        public string Solicitacao { get; set; }
    }
}
