/*
 * Carries an integer Valor together with its text Descricao.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class TipoModel
    {
        public int Valor { get; set; }
        public string Descricao { get; set; }
    }
}
