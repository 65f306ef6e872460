/*
 * Test drive registration data; besides the Empresa/Revenda/Ficha keys it carries Comentario and
 * ListaAtributos, both strings that stay null unless set.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class RegistrarTestDriveModel
    {
        public string Comentario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
        public int Usuario { get; set; }
        public long IdAtividade { get; set; }
        public int FormaContato { get; set; }
        public string ListaAtributos { get; set; }
    }
}
