/*
 * Uses the same vehicle key as the other photo requests, but idFoto is a string here rather than
 * an int.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class TornarFotoCapaVeiculoRequest
    {
        public int Empresa { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string idFoto { get; set; }
    }
}
