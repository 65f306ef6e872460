namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaNaturezaCampanhaGarantiaModel : ScaNaturezaCampanhaGarantiaBaseModel
    {
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public char Ativo { get; set; }
        public char Autorizacao { get; set; }
    }
}
