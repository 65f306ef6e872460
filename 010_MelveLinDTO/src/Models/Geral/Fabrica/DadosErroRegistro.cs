namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class DadosErroRegistro
    {
        public List<string> DetalhesErro { get; set; }
    }
}
