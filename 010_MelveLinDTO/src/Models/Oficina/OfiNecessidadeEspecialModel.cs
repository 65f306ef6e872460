/*
 * Pairs an int NecessidadeEspecial code with its description text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiNecessidadeEspecialModel
    {
        public int NecessidadeEspecial { get; set; }
        public string DesNecessidadeEspecial { get; set; }
    }
}
