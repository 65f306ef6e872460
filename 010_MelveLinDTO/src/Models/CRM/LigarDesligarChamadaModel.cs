namespace MelveLin.DTO.Models.CRM
{
    public class LigarDesligarChamadaModel
    {
        public string Numero { get; set; }
        public bool TempoEspera { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UsuarioVendedor { get; set; }
        public string DDD { get; set; }
        public int RamalOrigem { get; set; }
    }
}
