namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoEntradaEstruturaUpdateModel
    {
        public string NovosDadosRegistro { get; set; }
        public string IdentificadorRegistro { get; set; }
    }
}
