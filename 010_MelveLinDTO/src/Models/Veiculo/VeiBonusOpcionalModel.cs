using MelveLin.DTO.Enumerations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusOpcionalModel : VeiBonusOpcionalBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
    }
}
