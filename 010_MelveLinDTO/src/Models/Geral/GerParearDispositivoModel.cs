/*
 * Result of a device pairing: success flag, message and device identifier.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerParearDispositivoModel
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
        public string Dispostivo { get; set; }
    }
}
