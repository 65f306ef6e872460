/*
 * Wraps one Versao string, the same value FraDadosVeiculoModel holds as Versao.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraVersao
    {
        public string Versao { get; set; }
    }
}
