/*
 * A stored goal row: the input goal fields plus the Empresa, Revenda and Mecanico keys that say
 * whose goal it is.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class ObjetivoMecanicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int AnoMes { get; set; }
        public double? ValObjetivoPecas { get; set; }
        public double? ValObjetivoMo { get; set; }
    }
}
