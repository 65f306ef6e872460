/*
 * Request with no logic that names a company, dealership and long contact, plus the acting user
 * and the customer and chassis to apply.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class AlterarClienteAtendimentoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato {  get; set; }
        
        public int Usuario {  get; set; }

        public int Cliente {  get; set; }
       
        public string Chassi {  get; set; }
    }
}
