/*
 * A second-level row: an int Item plus the Descricao and Field strings.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaLinhaNivel2Model
    {
        public int Item { get; set; }
        public string Descricao { get; set; }
        public string Field { get; set; }
    }
}
