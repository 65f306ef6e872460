namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoCaracteristicaEstruturaUpdateModel
    {
        public string NovosDadosRegistro { get; set; }
        public string IdentificadorRegistro { get; set; }
    }
}
