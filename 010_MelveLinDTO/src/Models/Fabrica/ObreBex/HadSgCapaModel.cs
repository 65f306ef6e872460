namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgCapaModel : HadSgCapaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
    }
}
