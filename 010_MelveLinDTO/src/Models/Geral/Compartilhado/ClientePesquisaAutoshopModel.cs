/*
 * Search criteria for clients. Company and Revenda are required; name, mobile, CPF/CNPJ, plate,
 * Cupom and client code are optional. The nullable numeric criteria can be left unset.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ClientePesquisaAutoshopModel
    {
        [Required()]
        public int Empresa { get; set; }
        [Required()]
        public int Revenda { get; set; }
        public string Nome { get; set; }
        public string Celular { get; set; }
        public string CPFCNPJ { get; set; }
        public string Placa { get; set; }
        public long? Cupom { get; set; }
        public int? Cliente { get; set; }
    }
}
