/*
 * A selectable option: integer code with its description text.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class EscolhaResult
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
