/*
 * Reduced view of a function: its Funcao code and DesFuncao description, both strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FuncaoSimplificadaModel
    {
        public string DesFuncao { get; set; }
        public string Funcao { get; set; }
    }
}
