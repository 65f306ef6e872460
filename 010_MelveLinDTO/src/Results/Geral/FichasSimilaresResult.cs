/*
 * Holds one customer record returned as similar to another. It carries contact and delivery
 * address, the record number, seller, interest, company and branch, vehicle family and model,
 * potential, opening date, and the owner and responsible customers.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class FichasSimilaresResult
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string CgcCpf { get; set; }
        public string LogradouroEntrega { get; set; }
        public string MunicipioEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public long Ficha { get; set; }
        /// <summary>
        /// Numeric codes come with their names, such as UsuarioVendedor with NomeVendedor and
        /// Familia with DesFamilia.
        /// </summary>
        public int UsuarioVendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string Interesse { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Filial { get; set; }
        public int Familia { get; set; }
        public string DesFamilia { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public string Potencial { get; set; }
        /// <summary>
        /// DtaAbertura is non-nullable and reads DateTime.MinValue when unset.
        /// </summary>
        public DateTime DtaAbertura { get; set; }
        public int ClienteProprietario { get; set; }
        public string NomeProprietario { get; set; }
        public int ClienteResponsavel { get; set; }
        public string NomeResponsavel { get; set; }
    }
}
