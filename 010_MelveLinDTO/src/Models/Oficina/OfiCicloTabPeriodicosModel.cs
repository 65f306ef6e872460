/*
 * A periodic table with a description and a nullable char date-reset flag.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloTabPeriodicosModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public char? RevisaoResetaData { get; set; }
    }
}
