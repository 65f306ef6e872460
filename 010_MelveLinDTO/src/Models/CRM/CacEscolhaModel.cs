/*
 * One option row; Codigo, Ordem and Nota read 0 and the strings null when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacEscolhaModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public int Ordem { get; set; }
        public int Nota { get; set; }
    }
}
