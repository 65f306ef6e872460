/*
 * Intermediate figures for one Descricao group: an integer QtdOS plus ValMo, ValMoTerceiro and
 * ValPecas amounts.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaMixDePassagensCalculoModel
    {
        public string Descricao { get; set; }
        public int QtdOS { get; set; }
        public double ValMo { get; set; }
        public double ValMoTerceiro { get; set; }
        public double ValPecas { get; set; }

    }
}
