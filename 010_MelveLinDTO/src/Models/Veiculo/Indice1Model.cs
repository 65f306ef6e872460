/*
 * Ties an Indice number under an Empresa to a one-char Periodo and a string indexer code.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class Indice1Model
    {
        public int Empresa { get; set; }
        public int Indice { get; set; }
        public char Periodo { get; set; }
        public string IndexadorFord { get; set; }  
    }
}
