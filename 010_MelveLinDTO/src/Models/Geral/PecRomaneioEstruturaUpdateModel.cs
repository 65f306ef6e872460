namespace MelveLin.DTO.Models.Geral
{
    public class PecRomaneioEstruturaUpdateModel
    {
        public string NovosDadosRegistro { get; set; }
        public string IdentificadorRegistro { get; set; }
    }
}
