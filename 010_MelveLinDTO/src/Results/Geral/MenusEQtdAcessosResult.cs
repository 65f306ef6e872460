/*
 * Holds the access count for one menu, with a nullable Web flag character.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class MenusEQtdAcessosResult
    {
        public int Menu { get; set; }
        public int QtdAcessos { get; set; }
        public char? Web { get; set; }
    }
}
