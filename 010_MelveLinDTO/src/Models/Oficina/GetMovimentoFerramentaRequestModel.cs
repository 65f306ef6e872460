/*
 * Queries tool movements by tool code and description within a company and dealership. Mecanico is
 * nullable, so a request can leave the mechanic out.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GetMovimentoFerramentaRequestModel
    {
        public string Ferramenta { get; set; }
        public string DesFerramenta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Mecanico { get; set; }
    }
}
