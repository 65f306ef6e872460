namespace MelveLin.DTO.Filtros
{
    public class OfiRelPecaSolicitarModel : OfiRelPecaSolicitarBaseModel
    {
        public string Codigo { get; set; }
        public string DesCodigo { get; set; }
        public double Quantidade { get; set; }
    }
}
