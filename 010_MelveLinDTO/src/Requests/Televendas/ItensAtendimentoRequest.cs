/*
 * Selects attendance items by company, dealer, contact, a one-character origin and an integer
 * situation.
 */
namespace MelveLin.DTO.Requests.Televendas
{
    public class ItensAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public char Origem { get; set; }
        public int Situacao { get; set; }
    }
}
