namespace MelveLin.DTO.Models.Oficina
{
    public class GestaoQuadroMapeamentoItem
    {
        public List<string> Totais { get; set; }
        public string Ordem { get; set; }
        public string Formato { get; set; }
    }
}
