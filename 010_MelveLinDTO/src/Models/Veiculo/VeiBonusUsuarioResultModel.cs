/*
 * Links a Usuario id and Login to a Bonus string within an Empresa.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusUsuarioResultModel
    {
        public int Usuario { get; set; }
        public string Bonus { get; set; }
        public int Empresa { get; set; }
        public string Login { get; set; }
    }
}
