/*
 * Identifies one solicitation of one work order by four integer keys.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterListaTestesDeRodagemRequest
    {
        public int NumeroSolicitacao { get; set; }
        public int Empresa { get; set; } 
        public int Revenda { get; set; } 
        public int NumeroOS { get; set; }
    }
}
