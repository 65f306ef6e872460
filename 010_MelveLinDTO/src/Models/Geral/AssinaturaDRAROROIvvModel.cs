/*
 * Holds two nullable long signature ids, customer and Revenda; null means unset.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AssinaturaDRAROROIvvModel
    {
        public long? IdAssinaturaCliente { get; set; }
        public long? IdAssinaturaRevenda { get; set; }
    }
}
