/*
 * One search hit, giving Empresa, the vehicle code, Chassi, Modelo and Situacao.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ProcuraVeiculoResult
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string Situacao { get; set; }
    }
}
