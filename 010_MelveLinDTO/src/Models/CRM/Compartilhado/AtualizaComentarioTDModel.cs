/*
 * Carries a Comentario with the key Empresa, Revenda and the long Ficha.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaComentarioTDModel
    {
        public string Comentario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
    }
}
