/*
 * Collects error details in a list that starts empty, so adding needs no null check.
 */
namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class DadosErroRegistro
    {
        public List<DetalheErro> DetalhesErro { get; set; } = new List<DetalheErro>();
    }
}
