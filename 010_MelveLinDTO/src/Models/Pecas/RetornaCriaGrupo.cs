/*
 * Extends RetornaGrupo with two double values, ValorRentabilidade and ValorVenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RetornaCriaGrupo: RetornaGrupo
    {
        public double ValorRentabilidade { get; set; }
        public double ValorVenda { get; set; }
    }
}
