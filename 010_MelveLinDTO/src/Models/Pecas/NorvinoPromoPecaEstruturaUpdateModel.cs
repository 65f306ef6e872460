namespace MelveLin.DTO.Models.Pecas
{
    public class NorvinoPromoPecaEstruturaUpdateModel
    {
        public string NovosDadosRegistro { get; set; }
        public string IdentificadorRegistro { get; set; }
    }
}
