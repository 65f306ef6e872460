namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteModel : GmcGsaBasenoteBaseModel
    {
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
        public string Nota { get; set; }
        public string Publicacao { get; set; }
        public string Subsecao { get; set; }
        public string TipoNota { get; set; }
    }
}
