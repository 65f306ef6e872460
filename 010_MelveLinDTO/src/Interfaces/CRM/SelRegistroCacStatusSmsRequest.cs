/*
 * Request payload of one string property and one boolean flag, without logic.
 */
namespace MelveLin.DTO.Interfaces.CRM
{
    public class SelRegistroCacStatusSmsRequest
    {
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }        
    }
}
