/*
 * Identifies one title by company, reseller, title number, duplicate, customer and type, without
 * any of the title's data.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTituloChaveModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public int Cliente { get; set; }
        public string Tipo { get; set; }
    }
}
