/*
 * Pairs an int Nivel with its Descricao. The empty constructor leaves them at 0 and null; the
 * other constructor sets both.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCargoNivel
    {
        public CacCargoNivel() { }

        public CacCargoNivel(int nivel, string descricao)
        {
            Nivel = nivel;
            Descricao = descricao;
        }

        public int Nivel { get; set; }
        public string Descricao { get; set; }
    }
}
