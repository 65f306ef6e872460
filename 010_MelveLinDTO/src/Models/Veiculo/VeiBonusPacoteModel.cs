using MelveLin.DTO.Enumerations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusPacoteModel : VeiBonusPacoteBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Pacote { get; set; }
    }
}
