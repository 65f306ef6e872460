/*
 * Filters by company, dealership and a date range, with situations and sellers each passed as a
 * single string and a nullable client code.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class FiltroCicloVidaContatoModel
    {
        public string Situacoes { get; set; }
        public string Vendedores { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public int? Cliente { get; set; }
    }
}
