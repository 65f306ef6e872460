namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class ObterComparecimentoResult
    {
        public List<string> Items { get; set; }
    }
}
