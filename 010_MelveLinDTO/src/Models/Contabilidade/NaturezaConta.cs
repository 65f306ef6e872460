/*
 * String Valor and Natureza pair; the empty constructor leaves both null and the other assigns
 * both arguments.
 */
namespace MelveLin.DTO.Models.Contabilidade
{
    public class NaturezaConta
    {
        public string Valor { get; set; }
        public string Natureza { get; set; }

        public NaturezaConta()
        {
        }

        public NaturezaConta(string valor, string natureza)
        {
            Valor = valor;
            Natureza = natureza;
        }
    }
}
