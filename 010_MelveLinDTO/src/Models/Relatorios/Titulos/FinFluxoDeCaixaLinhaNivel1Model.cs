/*
 * A first-level row with Field and Descricao, plus its DadosNivel2 child rows, which may be null.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaLinhaNivel1Model
    {
        public string Field { get; set; }
        public string Descricao { get; set; }
        public List<FinFluxoDeCaixaLinhaNivel2Model> DadosNivel2 { get; set; }
    }
}
