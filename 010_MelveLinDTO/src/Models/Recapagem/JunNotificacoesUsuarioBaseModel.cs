/*
 * A single Usuario id, which identifies a notification settings record.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunNotificacoesUsuarioBaseModel
    {
        public int Usuario { get; set; }
    }
}
