namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDetalhamentoEngenhariaModel : OfiDetalhamentoEngenhariaBaseModel
    {
        public int Empresa { get; set; }
        public string DetalhamentoEngenharia { get; set; }
        public string DesDetalhamentoCompleta { get; set; }
        public string DesDetalhamentoresumida { get; set; }
    }
}
