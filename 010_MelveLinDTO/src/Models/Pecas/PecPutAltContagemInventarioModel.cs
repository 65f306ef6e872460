/*
 * New values for four regular and four boutique counts as doubles, whereas
 * PecAltContagemInventarioModel holds the same counts as strings.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecPutAltContagemInventarioModel
    {
        public double Contagem1 { get; set; }
        public double Contagem2 { get; set; }
        public double Contagem3 { get; set; }
        public double Contagem4 { get; set; }
        public double ContagemBoutique1 { get; set; }
        public double ContagemBoutique2 { get; set; }
        public double ContagemBoutique3 { get; set; }
        public double ContagemBoutique4 { get; set; }
    }
}
