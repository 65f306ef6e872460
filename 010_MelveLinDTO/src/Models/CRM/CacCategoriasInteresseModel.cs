/*
 * Lower-case property names; two int keys and two strings that stay null until set.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCategoriasInteresseModel
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string categoriaInteresse { get; set; }
        public string descricao { get; set; }
    }
}
