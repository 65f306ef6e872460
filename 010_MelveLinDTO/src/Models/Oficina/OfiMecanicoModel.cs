/*
 * A mechanic with name, section, company, dealership and user, plus the nullable char flags
 * CdtAberto and Produtivo.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMecanicoModel
    {
        public int Mecanico { get; set; }
        public string Nome { get; set; }
        public int SecaoOficina { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public char? CdtAberto { get; set; }
        public char? Produtivo { get; set; }
    }
}
