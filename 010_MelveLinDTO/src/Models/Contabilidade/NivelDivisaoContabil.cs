/*
 * Integer Nivel with a Descricao; the empty constructor leaves Nivel at 0 and Descricao null, and
 * the second constructor assigns both.
 */
namespace MelveLin.DTO.Models.Contabilidade
{
    public class NivelDivisaoContabil
    {
        public NivelDivisaoContabil()
        {
        }
        public NivelDivisaoContabil(int nivel, string descricao)
        {
            Nivel = nivel;
            Descricao = descricao;
        }

        public int Nivel { get; set; }
        public string Descricao { get; set; }
    }
}
