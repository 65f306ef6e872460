namespace MelveLin.DTO.Models.Financeiro.Titulo
{
    public class RelTitulosRequestModel
    {
        public string Filtros { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
