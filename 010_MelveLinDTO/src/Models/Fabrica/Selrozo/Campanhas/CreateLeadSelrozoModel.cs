/*
 * Plain input carrying Empresa, Revenda, Cliente and Comentario, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas
{
    public class CreateLeadSelrozoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public string Comentario { get; set; }
    }
}
