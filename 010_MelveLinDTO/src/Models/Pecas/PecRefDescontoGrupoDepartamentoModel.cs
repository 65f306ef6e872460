/*
 * Pairs each of Departamento, Marca and Grupo with an older counterpart. The int counterparts are
 * nullable, so they can be absent.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRefDescontoGrupoDepartamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
        public int? DepartamentoAntigo { get; set; }
        public string Marca { get; set; }
        public string MarcaAntiga { get; set; }
        public int Grupo { get; set; }
        public int? GrupoAntigo { get; set; }
    }
}
