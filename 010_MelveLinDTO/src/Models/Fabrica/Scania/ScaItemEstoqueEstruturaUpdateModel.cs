namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaItemEstoqueEstruturaUpdateModel
    {
        public string NovosDadosRegistro { get; set; }
        public string IdentificadorRegistro { get; set; }
    }
}
