/*
 * Pairs the new notification settings with the Usuario whose record they replace.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunNotificacoesUsuarioEstruturaUpdateModel
    {
        public JunNotificacoesUsuarioModel NovosDadosRegistro { get; set; }
        public JunNotificacoesUsuarioBaseModel IdentificadorRegistro { get; set; }
    }
}
