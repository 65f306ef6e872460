/*
 * Input for logging a menu access: user, company, dealer and menu, without the access time or
 * count.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PostLogAcessoMenuModel
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Menu { get; set; }
    }
}
