/*
 * Uses lower-case property names. ativo is a nullable char, so null stays distinct from every
 * character.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCanalAcessoModel
    {
        public int empresa { get; set; }
        public char? ativo { get; set; }
        public string canalAcesso { get; set; }
    }
}
