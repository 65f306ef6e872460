/*
 * One group row: brand, group number and description, with a general and an atacado rentability
 * percentage.
 */
namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Tabela usada no Pv 855 36 
    /// </summary>
    public class RetornaGrupo
    {
        public string Marca { get; set; }
        public int Grupo { get; set; }

        public string DesGrupo { get; set; }
        public double PercentualRentabilidade { get; set; }
        public double PercentualRentabilidadeAtacado { get; set; }

    }
}
