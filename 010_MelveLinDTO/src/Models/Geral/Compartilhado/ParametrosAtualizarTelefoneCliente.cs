/*
 * Parameters for updating a client phone: the client, booleans choosing which phone kinds apply,
 * FisJur, an optional DDD and the number.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ParametrosAtualizarTelefoneCliente
    {
        public int Cliente { get; set; }
        public bool Telefone { get; set; }
        public bool Celular { get; set; }
        public bool Fax { get; set; }
        public bool Comercial { get; set; }
        public char FisJur { get; set; }
        public int? DDD { get; set; }
        public int NumeroTelefone { get; set; }
    }
}
