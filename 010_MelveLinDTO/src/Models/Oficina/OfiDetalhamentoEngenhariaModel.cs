namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDetalhamentoEngenhariaModel : OfiDetalhamentoEngenhariaBaseModel
    {
        public int Empresa { get; set; }
        public string DetalhamentoEngenharia { get; set; }
    }
}
