/*
 * Two data carriers: RetornaFormaContatoModel pairs a numeric contact-form code with its
 * description, and DadosInteresseCliente identifies a contact by Empresa, Revenda and Contato
 * alongside request flags.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class RetornaFormaContatoModel
    {
        // ######## interesseemForm.pas - Function: "formCreate" 
        public int formaContato { get; set; }
        public string DesFormaContato { get; set; }
    }

    public class DadosInteresseCliente
    {
        // interesseemForm.pas   
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public bool SolicitaInteresse { get; set; }
        public string PvOrigem { get; set; }
        public int NovoUsado { get; set; }
    }
}
