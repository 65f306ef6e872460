namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class OsPecas
    {
        public string DesItemEstoque { get; set; }
        public int Empresa { get; set; }
        public string ItemEdicao { get; set; }
        public string ItemEstoque { get; set; }
        public decimal QtdOs { get; set; }
        public decimal Quantidade { get; set; }
        public int Revenda { get; set; }
        public decimal ValUnitario { get; set; }
    }
}
