/*
 * Pairs an activity code with its name. The only constructor takes both values, so the type has no
 * parameterless constructor.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AgendaVendedorModel
    {
        public AgendaVendedorModel(int CodAtividade, string NomeAtividade)
        {
            this.CodAtividade = CodAtividade;
            this.NomeAtividade = NomeAtividade;
        }

        public int CodAtividade { get; set; }
        public string NomeAtividade { get; set; }
    }
}
