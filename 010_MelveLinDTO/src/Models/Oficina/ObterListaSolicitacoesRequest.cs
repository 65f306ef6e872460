/*
 * Keys for one work order's solicitation list; Contato is an int here.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterListaSolicitacoesRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroOS { get; set; }
        public int Contato { get; set; }
    }
}
