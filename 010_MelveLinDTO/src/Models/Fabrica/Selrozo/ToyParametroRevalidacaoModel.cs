namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyParametroRevalidacaoModel : ToyParametroRevalidacaoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CodigoSerie { get; set; }
        public string DiasAvisoRevalidade { get; set; }
        public string DiasAvisoValidade { get; set; }
        public string DiasRevalidade { get; set; }
        public string DiasValidade { get; set; }
        public DateTime DtaAtualizacao { get; set; }
    }
}
