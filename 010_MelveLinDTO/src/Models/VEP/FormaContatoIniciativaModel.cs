/*
 * Pairs a contact-form code with its description for use in lists.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class FormaContatoIniciativaModel
    {
        public int FormaContato { get;set;}
        public string DescricaoFormaContato { get;set;}
    }
}
