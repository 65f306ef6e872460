/*
 * Holds a reference year and a reference month, both as strings.
 */
namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class Ck5001
    {
        public string AnoReferencia { get; set; }
        public string MesReferencia { get; set; }
    }
}
