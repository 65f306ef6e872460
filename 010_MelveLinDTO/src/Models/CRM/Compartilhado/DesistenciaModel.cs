/*
 * Carries one unvalidated request with keys, Motivo, FormaContato, Usuario and Comentario; omitted
 * numbers become 0 and Comentario stays null.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class DesistenciaModel
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Contato { get; set; }
        
        public int FormaContato { get; set; }
        
        public int Motivo { get; set; }
        
        public long Ficha { get; set; }
        
        public int Usuario { get; set; }
        
        public string Comentario { get; set; }
    }
}
