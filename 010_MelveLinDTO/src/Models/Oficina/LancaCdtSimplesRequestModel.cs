namespace MelveLin.DTO.Models.Oficina
{
    public class LancaCdtSimplesRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public List<string> Lancamentos { get; set; }
    }
}
