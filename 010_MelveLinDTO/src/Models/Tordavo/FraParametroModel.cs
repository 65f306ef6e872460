namespace MelveLin.DTO.Models.Tordavo
{
    public class FraParametroModel : FraParametroBaseModel
    {
        public string MarcaPadrao { get; set; }
        public string GrupoPadrao { get; set; }
        public string EspecificacaoIdEan { get; set; }
    }
}
