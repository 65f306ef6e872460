/*
 * Pairs an integer code with a description.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class AtividadeProfissaoModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
