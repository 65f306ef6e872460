namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaMaodeobraEstruturaUpdateModel
    {
        public string NovosDadosRegistro { get; set; }
        public string IdentificadorRegistro { get; set; }
    }
}
