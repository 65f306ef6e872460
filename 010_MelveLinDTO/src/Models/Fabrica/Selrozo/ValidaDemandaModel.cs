namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ValidaDemandaModel
    {
        public bool Balcao { get; set; }
        public bool Oficina { get; set; }
        public bool DemandaCriada { get; set; }
        public string Contato { get; set; }
        public bool TemContatoDiferente { get; set; }
        public bool Incorporados { get; set; }
        public bool Sugestao { get; set; }
        public int OrdemCompra { get; set; }
    }
}
