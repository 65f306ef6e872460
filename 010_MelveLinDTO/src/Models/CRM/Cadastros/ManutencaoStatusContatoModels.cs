/*
 * Holds a row with an int statusContato, unlike the string in CacStatusContatoModel; ativo is a
 * char and tipoVisualizacao a char?.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class ManutencaoStatusContatoModels
    {
        public int empresa { get; set; }
        public int statusContato { get; set; }
        public string desStatusContato { get; set; }
        public char ativo { get; set; }
        public char? tipoVisualizacao { get; set; }
    }
}
