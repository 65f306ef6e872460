namespace MelveLin.DTO.Models.Pecas
{
    public class PecAltContagemInventarioItemModel
    {
        public string Situacao { get; set; }
        public string PermissaoEdicao { get; set; }
        public int SeqContagem { get; set; }
    }
}
