/*
 * Client snapshot for synchronisation: consent flags as single chars, identity fields (Cliente,
 * Nome, Cpf, Email), delivery and billing addresses in parallel field sets with separate numbers,
 * phone and mobile each split into area code and number, the change date, and two ids. The two
 * address sets are independent, and nothing copies billing values into delivery.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SyncPackageDmsClienteModel
    {
        /// <summary>
        /// Nullable, unlike IdReshop, so an absent value can be told apart from zero.
        /// </summary>
        public int? CustomerIdReshop { get; set; }
        public char AceitaSMS { get; set; }
        public char AceitaMalaDireta { get; set; }
        public char AceitaComunicacao { get; set; }
        public char AceitaEmail { get; set; }
        public char AceitaContatoFlychat { get; set; }
        public int Cliente { get; set; }
        public string Cpf { get; set; }
        public string BairroEntrega { get; set; }
        public string CepEntrega { get; set; }
        public string CidadeEntrega { get; set; }
        public string ComplementoEntrega { get; set; }
        public string LogradouroEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string BairroCobranca { get; set; }
        public string CepCobranca { get; set; }
        public string CidadeCobranca { get; set; }
        public string ComplementoCobranca { get; set; }
        public string LogradouroCobranca { get; set; }
        public string UfCobranca { get; set; }
        public string DddTelefone { get; set; }
        public string Telefone { get; set; }
        public string DddCelular { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public DateTime DtaAlteracao { get; set; }
        public int IdReshop { get; set; }
        public string Nome { get; set; }
        public int NumeroCobranca { get; set; }
        public int NumeroEntrega { get; set; }
    }
}
