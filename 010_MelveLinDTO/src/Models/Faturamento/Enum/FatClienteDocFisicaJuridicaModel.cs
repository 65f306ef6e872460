/*
 * Holds a client's name, one-char Fisjur code and both Cpf and Cgc fields.
 */
namespace MelveLin.DTO.Models.Faturamento.Enum
{
    public class FatClienteDocFisicaJuridicaModel
    {
        public char Fisjur { get; set; }
        public string Cpf { get; set; }
        public string Cgc { get; set; }
        public string Nome { get; set; }
    }
}
