/*
 * Declares three separate setting holders: two nullable flag characters, a user and password pair
 * of up to 40 characters each, and a switch, service URL and credentials for the incoming-order
 * service. No property is marked required, so each may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbParametroModel
    {
        public char? GerarTitulosNfveic { get; set; }
        public char? CondicaoVeiculo { get; set; }
    }

    public class UsuarioSenhaPpsModel
    {
        [MaxLength(40)]
        public string UsuariosPps { get; set; }

        [MaxLength(40)]
        public string SenhaPps { get; set; }
    }

    public class CredenciaisIncomingOrderModel
    {
        public char? UtilizaIncomingOrder { get; set; }

        [MaxLength(100)]
        public string UrlWsIncomingOrder { get; set; }

        [MaxLength(40)]
        public string UsuarioIncomingOrder { get; set; }

        [MaxLength(40)]
        public string SenhaIncomingOrder { get; set; }
    }
}
