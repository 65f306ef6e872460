/*
 * A top-level row with Field and Descricao, plus DadosNivel1 rows that each hold their own
 * DadosNivel2 rows.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaTabelaLinhaModel
    {
        public List<FinFluxoDeCaixaLinhaNivel1Model> DadosNivel1 { get; set; }
        public string Field { get; set; }
        public string Descricao { get; set; }
    }
}
