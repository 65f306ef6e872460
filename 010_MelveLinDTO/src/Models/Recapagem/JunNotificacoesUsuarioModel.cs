/*
 * Holds six Not* settings as strings rather than booleans, on top of the Usuario key. Nothing in
 * the class checks their values.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunNotificacoesUsuarioModel : JunNotificacoesUsuarioBaseModel
    {
        public string NotAlterarCliente { get; set; }
        public string NotAlterarOs { get; set; }
        public string NotCriarCliente { get; set; }
        public string NotCriarOs { get; set; }
        public string NotNotasDevolucao { get; set; }
        public string NotNotasRecepcao { get; set; }
    }
}
