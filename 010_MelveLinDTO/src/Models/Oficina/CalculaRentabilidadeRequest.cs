/*
 * Request with the integer keys and a long Contato; Cliente and DepartamentoInterno are nullable,
 * so either may be left as null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class CalculaRentabilidadeRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public long Contato { get; set; }
        public int? Cliente { get; set; }
        public int? DepartamentoInterno { get; set; }
    }
}
