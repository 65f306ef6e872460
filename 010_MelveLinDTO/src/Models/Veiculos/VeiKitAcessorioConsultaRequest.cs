/*
 * Query filter carrying DesKit, Kit and KitMaximo, all as strings even though the stored Kit is an
 * int.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiKitAcessorioConsultaRequest
    {
        public string DesKit { get; set; }
        public string Kit { get; set; }
        public string KitMaximo { get; set; }
    }
}
