namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOrdemServicoMotoristaEstruturaUpdateModel
    {
        public string NovosDadosRegistro { get; set; }
        public string IdentificadorRegistro { get; set; }
    }
}
